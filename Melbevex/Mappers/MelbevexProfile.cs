/*
 * AutoMapper configuration that converts between the app's view models, the application-layer DTOs
 * and the Usuario domain entity. Each CreateMap sets one direction, and members not listed map by
 * matching names. Each Ignore leaves that destination member at its default, so the caller has to
 * fill it in after mapping. Prescriber, visit and user mappings run both ways, while the rest run
 * only from the first type to the second.
 */
using Melbevex.Applications.Services.Enderecos.Dtos;
using Melbevex.Applications.Services.HorariosPrescritores;
using Melbevex.Applications.Services.Prescritores.Dtos;
using Melbevex.Applications.Services.Telefones.Dtos;
using Melbevex.Applications.Services.Usuarios.Dtos;
using Melbevex.Applications.Services.Vendas.Dtos;
using Melbevex.Applications.Services.Visitas.Dtos;
using Melbevex.Domain.Entities.Usuarios;
using Melbevex.ViewModels;
using Melbevex.ViewModels.Prescritores;
using Melbevex.ViewModels.Visita;
using AutoMapper;

namespace Melbevex.Mappers
{
    public class MelbevexProfile : Profile
    {
        public MelbevexProfile()
        {
            // The Prescritor object on the DTO is not filled from the view model and stays at its
            // default after mapping.
            CreateMap<VendaViewModel, VendaDto>()
                .ForMember(x => x.Prescritor, v => v.Ignore());

            CreateMap<VisitaViewModel, VisitaDto>()
                .ForMember(x => x.Prescritor, v => v.Ignore());

            // Visits are configured once per direction because each side ignores a different
            // member: the DTO never receives Prescritor, and the view model leaves AgendamentoId
            // unset.
            CreateMap<VisitaDto, VisitaViewModel>()
                .ForMember(x => x.AgendamentoId, v => v.Ignore());

            CreateMap<EnderecoDto, EnderecoViewModel>()
                .ForMember(x => x.IsBusy, y => y.Ignore())
                .ForMember(x => x.Title, y => y.Ignore());

            CreateMap<TelefoneDto, TelefoneViewModel>()
                .ForMember(x => x.IsBusy, y => y.Ignore())
                .ForMember(x => x.Title, y => y.Ignore());

            CreateMap<HorarioPrescritorDto, HorarioPrescritorViewModel>()
                .ForMember(x => x.IsBusy, y => y.Ignore())
                .ForMember(x => x.Title, y => y.Ignore());

            // ReverseMap builds the view-model-to-DTO map, and the ForMember after it applies only
            // to that reverse map. DataNascimento is therefore mapped explicitly in both
            // directions, while the ignored members apply only from DTO to view model.
            CreateMap<PrescritorDto, PrescritorViewModel>()
                .ForMember(x => x.DataNascimento, cfg => cfg.MapFrom(z => z.DataNascimento))
                .ForMember(x => x.Estados, v => v.Ignore())
                .ForMember(x => x.TemCrm, v => v.Ignore())
                .ForMember(x => x.NaoTemCrm, v => v.Ignore())
                .ForMember(x => x.SelectedEstadoComercial, v => v.Ignore())
                .ForMember(x => x.SelectedEstadoResidencial, v => v.Ignore())
                .ForMember(x => x.IsBusy, v => v.Ignore())
                .ForMember(x => x.Title, v => v.Ignore())
                .ReverseMap()
               .ForMember(x => x.DataNascimento, cfg => cfg.MapFrom(z => z.DataNascimento));

            CreateMap<FiltroPrescritorDto, FiltroPrescritorViewModel>()
                .ForMember(x => x.IsBusy, v => v.Ignore())
                .ForMember(x => x.Title, v => v.Ignore());

            CreateMap<UsuarioDto, Usuario>();

            // UltimoToken is not copied from the entity, so it starts out empty on the DTO;
            // DadosDoUsuarioLogado.Token loads it from storage the first time it finds it missing.
            CreateMap<Usuario, UsuarioDto>()
                .ForMember(x => x.UltimoToken, v => v.Ignore())
                .ForMember(x => x.PrimeiroLogin, v => v.Ignore());
        }
    }
}

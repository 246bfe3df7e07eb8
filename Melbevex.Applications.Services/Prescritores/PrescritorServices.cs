/*
 * Stores and queries a user's prescribers in SQLite through PrescritorRepository, and supplies
 * prescribers, phones, addresses and best-hours records for synchronization. DTO writes go through
 * MontarEntidade, which rebuilds the Prescritor and its children with builders. AddOrEdit and
 * AddOrEditAll instead take entities that are already built. Every name-filtered read uses one
 * predicate, and that predicate also lets through each of the user's rows flagged Sync. The
 * GetXParaSync methods collect rows by account, and SetStatusSincronizado passes four id lists to
 * the repository. Dispose closes the shared connection.
 */
using Melbevex.Applications.Generic;
using Melbevex.Applications.Services.Prescritores.Dtos;
using Melbevex.Applications.Services.Sincronizacoes.Dtos;
using Melbevex.Data.Repository.Prescritores;
using Melbevex.Domain.Entities.Enderecos;
using Melbevex.Domain.Entities.HorariosPrescritores;
using Melbevex.Domain.Entities.Prescritores;
using Melbevex.Domain.Entities.Prescritores.Builder;
using Melbevex.Domain.Entities.Telefones;
using Melbevex.Domain.Entities.Telefones.Builder;
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Melbevex.Domain.Entities.HorariosPrescritores.Builder;
using Melbevex.Domain.Entities.Enderecos.Builder;
using Melbevex.Applications.Services.Telefones.Dtos;
using Melbevex.Applications.Services.HorariosPrescritores;

namespace Melbevex.Applications.Services.Prescritores
{
    public class PrescritorServices : IBaseService<PrescritorDto, Prescritor, FiltroPrescritorDto>
    {
        /// <summary>
        /// The repository created in the constructor uses this same connection, and Dispose closes
        /// it.
        /// </summary>
        private readonly SQLiteConnection _context;
        private readonly PrescritorRepository _repository;

        public PrescritorServices(SQLiteConnection context)
        {
            _context = context;
            _repository = new PrescritorRepository(_context);
        }

        #region Public Methods

        public bool Add(PrescritorDto dto)
        {
            // Builds the full graph, children included, through MontarEntidade before the insert.
            var prescritor = MontarEntidade(dto);

            return _repository.Insert(prescritor);
        }

        /// <summary>
        /// Takes an entity rather than a DTO, so there is no builder step and no DataDeAlteracao
        /// default.
        /// </summary>
        public bool AddOrEdit(Prescritor prescritor)
        {
            return _repository.InsertOrUpdate(prescritor);
        }

        /// <summary>
        /// Passes the whole list to the repository in one call and returns nothing, unlike
        /// AddOrEdit.
        /// </summary>
        public void AddOrEditAll(List<Prescritor> prescritores)
        {            
            _repository.InsertOrUpdate(prescritores);
        }

        public void Dispose()
        {
            _context.Close();
        }

        public bool Edit(PrescritorDto dto)
        {
            // Like Add, this rebuilds the entity through MontarEntidade, where a null
            // DataDeAlteracao becomes the current time.
            var prescritor = MontarEntidade(dto);

            return _repository.Update(prescritor);
        }

        /// <summary>
        /// The second clause passes every row of the user with Sync set, whatever the name filter
        /// says. For example, filter "ana" still returns a flagged row named "Bruno". Page and page
        /// size go to the repository unchanged, including their 0 defaults.
        /// </summary>
        public List<PrescritorDto> GetListaPaginada(Guid usuarioId, FiltroPrescritorDto filtroDto = null, int page = 0, int pageSize = 0)
        {
            // A null filter becomes one with an empty Nome, which matches every name.
            filtroDto = filtroDto ?? new FiltroPrescritorDto();           

            // Both the stored name and the filter text are lowered, so the name match ignores case.
            return Mapper.Map<List<Prescritor>, List<PrescritorDto>>
                (_repository.GetAllPaginado(usuarioId, x => (x.UsuarioId == usuarioId && x.Nome.ToLower().Contains(filtroDto.Nome.ToLower())) || (x.UsuarioId == usuarioId && x.Sync), page, pageSize));
        }

        /// <summary>
        /// Same predicate as GetListaPaginada, without paging.
        /// </summary>
        public List<PrescritorDto> GetAll(Guid usuarioId, FiltroPrescritorDto filtroDto = null)
        {
            filtroDto = filtroDto ?? new FiltroPrescritorDto();
            return Mapper.Map<List<Prescritor>, List<PrescritorDto>>(_repository.GetAll(usuarioId, x => (x.UsuarioId == usuarioId && x.Nome.ToLower().Contains(filtroDto.Nome.ToLower())) || (x.UsuarioId == usuarioId && x.Sync)));
        }

        public PrescritorDto GetById(Guid id, bool childrens)
        {
            // With childrens true the read goes through GetByIdWithChildren, otherwise through
            // GetById. The one-argument overload passes false.
            if (childrens)
            {
                return Mapper.Map<Prescritor, PrescritorDto>(_repository.GetByIdWithChildren(id));
            }

            return Mapper.Map<Prescritor, PrescritorDto>(_repository.GetById(id));
        }

        public PrescritorDto GetById(Guid id)
        {
            return GetById(id, false);
        }

        public List<Prescritor> GetDataSync(Guid usuarioId)
        {
            // Returns entities, not DTOs, limited to the user's rows with Sync set and with no
            // name filter.
            return _repository.GetAll(usuarioId, x => x.UsuarioId == usuarioId && x.Sync);
        }

        public List<Endereco> GetEnderecosPrescritoresParaSync(Guid contaId)
        {
            // Filters by account rather than by user, as do the phone and best-hours counterparts.
            return _repository.GetEnderecosParaSync(contaId);
        }

        public int CountPrescritores(Guid usuarioId, FiltroPrescritorDto filtroDto)
        {
            filtroDto = filtroDto ?? new FiltroPrescritorDto();
            // Uses the same predicate as GetAll and GetListaPaginada, but passes no separate user
            // id to the repository.
            return _repository.CountPrescritores(x => (x.UsuarioId == usuarioId && x.Nome.ToLower().Contains(filtroDto.Nome.ToLower())) || (x.UsuarioId == usuarioId && x.Sync));
        }

        public List<HorarioPrescritor> GetMelhoresHorariosPrescritoresParaSync(Guid contaId)
        {
            return _repository.GetMelhoresHorariosParaSync(contaId);
        }

        public SincronizacaoDataSynDto GetPrescritoresDoApp(Guid usuarioId)
        {
            // Keeps the user's rows that are active and not deleted, and sends only Id and
            // DataDeAlteracao for each. The Sync flag plays no part here.
            var prescritores = _repository.GetAll(usuarioId, x => x.Ativo && !x.Excluido && x.UsuarioId == usuarioId)
                .Select(x => new DataSyncDto() { Id = x.Id, DataDeAlteracao = x.DataDeAlteracao }).ToList();

            return new SincronizacaoDataSynDto() { UsuarioId = usuarioId, DataSync = prescritores };
        }

        public List<Telefone> GetTelefonesPrescritoresParaSync(Guid contaId)
        {
            return _repository.GetTelfonesParaSync(contaId);
        }

        /// <summary>
        /// Rebuilds the entity from the DTO. Each child is built only when both its id and its object
        /// are set; a DTO read without its children keeps the child ids and leaves those rows as they are.
        /// </summary>
        public Prescritor MontarEntidade(PrescritorDto dto)
        {
            // Placeholder that is replaced only when both CelularId and Celular are set. Otherwise
            // the builder below receives null, not this empty Telefone.
            var celular = new Telefone();
            if (dto.CelularId != null && dto.Celular != null)
            {
                // Each child takes the parent DTO's Sync value, not a flag of its own.
                celular = new TelefoneBuilder().WithContaId(dto.Celular.ContaId)
                                                .WithDataDeCadastro(dto.Celular.DataDeCadastro)
                                                .WithId(dto.Celular.Id)
                                                .WithNumero(dto.Celular.Numero)
                                                .WithSync(dto.Sync).Build();
            }

            // Same guard-and-build pattern for the main phone.
            var telefone = new Telefone();
            if (dto.TelefoneId != null && dto.Telefone != null)
            {
                telefone = new TelefoneBuilder().WithContaId(dto.Telefone.ContaId)
                                                .WithDataDeCadastro(dto.Telefone.DataDeCadastro)
                                                .WithId(dto.Telefone.Id)
                                                .WithNumero(dto.Telefone.Numero)
                                                .WithSync(dto.Sync).Build();
            }

            // Same pattern for the home phone.
            var foneRes = new Telefone();
            if (dto.TelefoneResidencialId != null && dto.TelefoneResidencial != null)
            {
                foneRes = new TelefoneBuilder().WithContaId(dto.TelefoneResidencial.ContaId)
                                               .WithDataDeCadastro(dto.TelefoneResidencial.DataDeCadastro)
                                               .WithId(dto.TelefoneResidencial.Id)
                                               .WithNumero(dto.TelefoneResidencial.Numero)
                                               .WithSync(dto.Sync).Build();

            }

            var enderecoComercial = new Endereco();
            if (dto.EnderecoComercialId != null && dto.EnderecoComercial != null)
            {
                // As with the phones, the address gets its Sync value from the parent DTO;
                // EstadoId carries the state link.
                enderecoComercial = new EnderecoBuilder().WithCep(dto.EnderecoComercial.Cep)                                                        
                                                         .WithComplemento(dto.EnderecoComercial.Complemento)
                                                         .WithContaId(dto.EnderecoComercial.ContaId)
                                                         .WithDataDeCadastro(dto.EnderecoComercial.DataDeCadastro)
                                                         .WithId(dto.EnderecoComercial.Id)
                                                         .WithNumero(dto.EnderecoComercial.Numero)
                                                         .WithCidade(dto.EnderecoComercial.Cidade)
                                                         .WithBairro(dto.EnderecoComercial.Bairro)
                                                         .WithEstadoId(dto.EnderecoComercial.EstadoId)
                                                         .WithRua(dto.EnderecoComercial.Rua)
                                                         .WithSync(dto.Sync).Build();
            }

            var enderecoResidencial = new Endereco();
            if (dto.EnderecoResidencialId != null && dto.EnderecoResidencial != null)
            {
                enderecoResidencial = new EnderecoBuilder().WithCep(dto.EnderecoResidencial.Cep)
                                                           .WithComplemento(dto.EnderecoResidencial.Complemento)
                                                           .WithContaId(dto.EnderecoResidencial.ContaId)
                                                           .WithDataDeCadastro(dto.EnderecoResidencial.DataDeCadastro)
                                                           .WithId(dto.EnderecoResidencial.Id)
                                                           .WithNumero(dto.EnderecoResidencial.Numero)
                                                           .WithCidade(dto.EnderecoResidencial.Cidade)
                                                           .WithBairro(dto.EnderecoResidencial.Bairro)
                                                           .WithEstadoId(dto.EnderecoResidencial.EstadoId)
                                                           .WithRua(dto.EnderecoResidencial.Rua)
                                                           .WithSync(dto.Sync).Build();
            }

            var melhorHorario = new HorarioPrescritor();
            if (dto.MelhoresHorariosId != null && dto.MelhoresHorarios != null)
            {
                // Copies the ten Monday-to-Friday morning and afternoon slots one by one.
                melhorHorario = new HorarioPrescritorBuilder().WithContaId(dto.MelhoresHorarios.ContaId)
                                                .WithDataDeCadastro(dto.MelhoresHorarios.DataDeCadastro)
                                                .WithId(dto.MelhoresHorarios.Id)
                                                .WithQuartaHorarioDaManha(dto.MelhoresHorarios.QuartaHorarioDaManha)
                                                .WithQuartaHorarioDaTarde(dto.MelhoresHorarios.QuartaHorarioDaTarde)
                                                .WithQuintaHorarioDaManha(dto.MelhoresHorarios.QuintaHorarioDaManha)
                                                .WithQuintaHorarioDaTarde(dto.MelhoresHorarios.QuintaHorarioDaTarde)
                                                .WithSegundaHorarioDaManha(dto.MelhoresHorarios.SegundaHorarioDaManha)
                                                .WithSegundaHorarioDaTarde(dto.MelhoresHorarios.SegundaHorarioDaTarde)
                                                .WithSextaHorarioDaManha(dto.MelhoresHorarios.SextaHorarioDaManha)
                                                .WithSextaHorarioDaTarde(dto.MelhoresHorarios.SextaHorarioDaTarde)
                                                .WithSync(dto.Sync)
                                                .WithTercaHorarioDaManha(dto.MelhoresHorarios.TercaHorarioDaManha)
                                                .WithTercaHorarioDaTarde(dto.MelhoresHorarios.TercaHorarioDaTarde).Build();
            }

            // Each child argument repeats its guard, so a child missing its id or its object goes
            // in as null. DataDeAlteracao falls back to the current local time when the DTO has
            // none.
            var prescritor = new PrescritorBuilder().WithNome(dto.Nome)
                                                    .WithDataNascimento(dto.DataNascimento)
                                                    .WithAniversarioSecretaria(dto.AniversarioSecretaria)
                                                    .WithCrm(dto.Crm)
                                                    .WithDocumentoDeIdentidade(dto.DocumentoDeIdentidade)
                                                    .WithCpfCnpj(dto.CpfCnpj)
                                                    .WithCelular(dto.CelularId != null && dto.Celular != null ? celular : null)
                                                    .WithContaId(dto.ContaId)
                                                    .WithDataDeCadastro(dto.DataDeCadastro)
                                                    .WithEmail(dto.Email)
                                                    .WithEnderecoComercial(dto.EnderecoComercialId != null && dto.EnderecoComercial != null ? enderecoComercial : null)
                                                    .WithHorarioAbertura(dto.HorarioAbertura)
                                                    .WithHorarioFechamento(dto.HorarioFechamento)
                                                    .WithEnderecoResidencial(dto.EnderecoResidencialId != null && dto.EnderecoResidencial != null ? enderecoResidencial : null)
                                                    .WithMelhoresHorarios(dto.MelhoresHorariosId != null && dto.MelhoresHorarios != null ? melhorHorario : null)
                                                    .WithId(dto.Id)
                                                    .WithSecretaria(dto.Secretaria)
                                                    .WithSync(dto.Sync)
                                                    .WithTelefone(dto.TelefoneId != null && dto.Telefone != null ? telefone : null)
                                                    .WithTelefoneResidencial(dto.TelefoneResidencialId != null && dto.TelefoneResidencial != null ? foneRes : null)
                                                    .WithUsuarioId(dto.UsuarioId)
                                                    .WithAtivo(dto.Ativo)
                                                    .WithUsuarioDeCadastroId(dto.UsuarioDeCadastroId)
                                                    .WithExcluido(dto.Excluido)
                                                    .WithDataDeExclusao(dto.DataDeExclusao)
                                                    .WithUsuarioDeExclusaoId(dto.UsuarioDeExclusaoId)
                                                    .WithDataDeAlteracao(dto.DataDeAlteracao ?? DateTime.Now)
                                                    .WithLatitude(dto.Latitude)
                                                    .WithLongitude(dto.Longitude)
                                                    .Build();
            // Set after Build, these foreign keys keep the DTO's values even when the matching
            // child went in as null.
            prescritor.CelularId = dto.CelularId;
            prescritor.TelefoneId = dto.TelefoneId;
            prescritor.TelefoneResidencialId = dto.TelefoneResidencialId;
            prescritor.EnderecoComercialId = dto.EnderecoComercialId;
            prescritor.EnderecoResidencialId = dto.EnderecoResidencialId;
            prescritor.MelhoresHorariosId = dto.MelhoresHorariosId;
            return prescritor;
        }

        public void SetStatusSincronizado(List<Guid> listaDePrescritor, List<Guid> listaDeTelefone, List<Guid> listaDeEndereco, List<Guid> listaMelhorHorario)
        {
            // Prescriber, phone, address and best-hours id lists are passed on in a single call.
            _repository.SetStatusSincronizado(listaDePrescritor, listaDeTelefone, listaDeEndereco, listaMelhorHorario);
        }
        #endregion Public Methods

    }
}

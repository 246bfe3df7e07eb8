/*
 * Carries a prescriber between the UI and PrescritorServices, together with its related phones,
 * addresses and best-hours record, plus identity, contact and location data.
 * PrescritorServices.MontarEntidade turns it into the Prescritor entity and its children.
 */
using Melbevex.Applications.Generic;
using Melbevex.Applications.Services.Enderecos.Dtos;
using Melbevex.Applications.Services.HorariosPrescritores;
using Melbevex.Applications.Services.Telefones.Dtos;
using Melbevex.Domain.Entities.HorariosPrescritores;
using System;

namespace Melbevex.Applications.Services.Prescritores.Dtos
{
    public class PrescritorDto : BaseEntityDto
    {
        public string AniversarioSecretaria { get; set; }
        public Boolean Ativo { get; set; }
        /// <summary>
        /// Each related record comes as an object plus its id. When only the id is set, the service
        /// keeps the link but builds no child.
        /// </summary>
        public TelefoneDto Celular { get; set; }
        public Guid? CelularId { get; set; }
        public Guid ContaId { get; set; }
        public string CpfCnpj { get; set; }
        public string Crm { get; set; }
        public DateTime? DataNascimento { get; set; }
        public string DocumentoDeIdentidade { get; set; }
        public string Email { get; set; }
        public EnderecoDto EnderecoComercial { get; set; }
        public Guid? EnderecoComercialId { get; set; }
        public EnderecoDto EnderecoResidencial { get; set; }
        public Guid? EnderecoResidencialId { get; set; }
        /// <summary>
        /// Opening and closing times are plain strings with no format enforced here.
        /// </summary>
        public string HorarioAbertura { get; set; }
        public string HorarioFechamento { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public HorarioPrescritorDto MelhoresHorarios { get; set; }
        public Guid? MelhoresHorariosId { get; set; }
        public string Nome { get; set; }
        public string Secretaria { get; set; }
        /// <summary>
        /// The service copies this flag into every child it builds from the DTO.
        /// </summary>
        public Boolean Sync { get; set; }
        public TelefoneDto Telefone { get; set; }
        public Guid? TelefoneId { get; set; }
        public TelefoneDto TelefoneResidencial { get; set; }
        public Guid? TelefoneResidencialId { get; set; }
        public Guid UsuarioId { get; set; }
    }
}

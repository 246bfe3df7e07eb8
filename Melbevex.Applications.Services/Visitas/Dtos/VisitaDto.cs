/*
 * Carries a visit between callers and VisitaServices, which maps it to and from the Visita entity.
 * MontarEntidade copies only PrescritorId and TipoDeObservacaoId, not the nested Prescritor and
 * TipoDeObservacao objects.
 */
using System;
using Melbevex.Applications.Generic;
using Melbevex.Applications.Services.Prescritores.Dtos;
using Melbevex.Applications.Services.TipoDeObservacoes.Dto;

namespace Melbevex.Applications.Services.Visitas.Dtos
{
    public class VisitaDto : BaseEntityDto
    {
        public Guid ContaId { get; set; }
        public DateTime DataDaVisita { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string Observacoes { get; set; }
        public PrescritorDto Prescritor { get; set; }
        public Guid PrescritorId { get; set; }
        /// <summary>
        /// VisitaServices.GetAll returns visits with this flag set whatever their date.
        /// </summary>
        public bool Sync { get; set; }
        public TipoDeObservacaoDto TipoDeObservacao { get; set; }
        public Guid TipoDeObservacaoId { get; set; }
        public Guid UsuarioId { get; set; }
    }
}

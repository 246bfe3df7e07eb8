/*
 * Carries a sale and its prescriber between callers and VendaServices.
 */
using System;
using Melbevex.Applications.Generic;
using Melbevex.Applications.Services.Prescritores.Dtos;

namespace Melbevex.Applications.Services.Vendas.Dtos
{
    public class VendaDto : BaseEntityDto
    {
        public Guid ContaId { get; set; }
        public PrescritorDto Prescritor { get; set; }
        public Guid PrescritorId { get; set; }
        public int TotalDeFormulas { get; set; }
        public decimal Valor { get; set; }
        /// <summary>
        /// The setter is internal, so only code in this assembly can change it; MontarEntidade
        /// copies it to the entity.
        /// </summary>
        public bool Sync { get; internal set; }
    }
}

/*
 * One sale for a prescriber within an account: its count of formulas and its value. The value is a
 * decimal, so amounts stay exact.
 */
using System;
using Melbevex.Applications.Generic;

namespace Melbevex.ViewModels.Visita
{
    public class VendaViewModel : BaseEntityDto
    {
        public Guid ContaId { get; set; }

        public Guid PrescritorId { get; set; }

        public int TotalDeFormulas { get; set; }

        public decimal Valor { get; set; }
    }
}

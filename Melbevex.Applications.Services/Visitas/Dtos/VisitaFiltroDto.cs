/*
 * Date range and prescriber text for VisitaServices queries, which widen the dates to whole days
 * in place.
 */
using System;

namespace Melbevex.Applications.Services.Visitas.Dtos
{
    public class VisitaFiltroDto
    {
        public VisitaFiltroDto()
        {
            // Starts empty rather than null when no prescriber is given.
            Prescritor = string.Empty;
        }
        public DateTime DataFinal { get; set; }
        public DateTime DataInicial { get; set; }
        public string Prescritor { get; set; }
    }
}

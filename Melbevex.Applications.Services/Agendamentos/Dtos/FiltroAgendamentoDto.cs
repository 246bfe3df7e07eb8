/*
 * Date range and prescriber text for listing appointments; the services widen the dates to whole
 * days in place.
 */
using System;

namespace Melbevex.Applications.Services.Agendamentos.Dtos
{
    public class FiltroAgendamentoDto
    {
        public DateTime DataFinal { get; set; }
        public DateTime DataInicial { get; set; }
        public string Prescritor { get; set; }
    }
}

/*
 * A visit's date, observation text and observation-type description for
 * GetUltimasObservacoesDoPrescritor.
 */
using System;

namespace Melbevex.Applications.Services.Visitas.Dtos
{
    public class UltimasObservacoesDto
    {
        public DateTime Data { get; set; }
        public string Observacao { get; set; }
        public string TipoDaObservacao { get; set; }
    }
}

/*
 * Plain data for one observation row: its text, date and type name.
 */
using System;

namespace Melbevex.ViewModels.Visita
{
    public class ObservacaoViewModel
    {
        public string Observacao { get; set; }

        public DateTime Data { get; set; }
        public string TipoDaObservacao { get; set; }
    }
}

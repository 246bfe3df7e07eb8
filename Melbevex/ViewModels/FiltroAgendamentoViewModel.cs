/*
 * Holds an appointment filter made of a date range and a prescriber text, with change notification
 * on each field.
 */
using System;

namespace Melbevex.ViewModels
{
    public class FiltroAgendamentoViewModel : BaseViewModel
    {
        public FiltroAgendamentoViewModel()
        {
            // Both ends use DateTime.Now with its time of day: a filter created at 10:00 on day 1
            // ends at 10:00 on day 8.
            DataInicial = DateTime.Now;
            DataFinal = DateTime.Now.AddDays(7);
        }

        /// <summary>
        /// The protected backing properties let subclasses change values without raising a
        /// notification.
        /// </summary>
        protected DateTime _dataFinal { get; set; }
        public DateTime DataFinal
        {
            get => _dataFinal;
            set
            {
                _dataFinal = value;
                OnPropertyChanged(nameof(DataFinal));
            }
        }
        protected DateTime _dataInicial { get; set; }
        public DateTime DataInicial
        {
            get => _dataInicial;
            set
            {
                _dataInicial = value;
                OnPropertyChanged(nameof(DataInicial));
            }
        }
        protected string _prescritor { get; set; }
        public string Prescritor
        {
            get => _prescritor;
            set
            {
                _prescritor = value;
                OnPropertyChanged(nameof(Prescritor));
            }
        }
    }
}

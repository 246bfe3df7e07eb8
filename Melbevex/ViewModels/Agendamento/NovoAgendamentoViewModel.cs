/*
 * Backs the new-appointment form, holding the chosen date, its lower limit and the prescriber.
 */
using System;

namespace Melbevex.ViewModels.Agendamento
{
    public class NovoAgendamentoViewModel : BaseViewModel
    {
        #region  | Construtor |

        public NovoAgendamentoViewModel()
        {
            // Both values are set from the same instant, so DataMinima equals the initial date
            // down to the time of day.
            DataDoAgendamento = DataMinima = DateTime.Now;
        }

        #endregion  | Construtor |

        #region  | Propriedades |

        private DateTime _dataDoAgendamento;

        /// <summary>
        /// Only DataDoAgendamento raises PropertyChanged; changes to the other properties are not
        /// announced to bindings.
        /// </summary>
        public DateTime DataDoAgendamento { get => _dataDoAgendamento; set { _dataDoAgendamento = value; OnPropertyChanged(nameof(DataDoAgendamento)); } }

        public DateTime DataMinima { get; set; }

        public Guid Id { get; set; }

        public Guid PrescritorId { get; set; }

        public PrescritorViewModel Prescritor { get; set; }

        #endregion  | Propriedades |
    }
}

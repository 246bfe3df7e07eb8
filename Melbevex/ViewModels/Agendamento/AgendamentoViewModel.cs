/*
 * Appointment record holding account, user and prescriber ids, the prescriber view model, the
 * appointment date and a sync flag.
 */
using Melbevex.Applications.Generic;
using System;

namespace Melbevex.ViewModels.Agendamento
{
    public class AgendamentoViewModel : BaseEntityDto
    {
        #region | Propriedades |

        public Guid ContaId { get; set; }

        public DateTime DataDoAgendamento { get; set; }

        public PrescritorViewModel Prescritor { get; set; }

        public Guid PrescritorId { get; set; }

        public Guid UsuarioId { get; set; }

        /// <summary>
        /// Null when no visit is linked.
        /// </summary>
        public Guid? VisitaId { get; set; }

        public bool Sync { get; set; }

        #endregion | Propriedades |
    }
}

/*
 * Holds the appointment shown on the details screen, passed in whole at construction, and sets the
 * page title.
 */
using Melbevex.Applications.Services.Agendamentos;
using Melbevex.Util;
using AutoMapper;
using SQLite;

namespace Melbevex.ViewModels
{
    public class DetalhesDoAgendamentoViewModel : BaseViewModel
    {
        public ViewModels.Agendamento.AgendamentoViewModel Agendamento { get; set; }
        /// <summary>
        /// With the default argument, Agendamento stays null until someone assigns it.
        /// </summary>
        public DetalhesDoAgendamentoViewModel(ViewModels.Agendamento.AgendamentoViewModel agendamento = null)
        {
            Title = "Detalhes do angendamento";
            Agendamento = agendamento;
        }
    }
}

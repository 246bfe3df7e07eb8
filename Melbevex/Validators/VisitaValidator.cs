/*
 * Checks a new-visit view model for its two required fields, the observations and the observation
 * type, and collects the Portuguese error messages. Validar runs both checks and returns the list;
 * an empty list means the visit passes.
 */
using Melbevex.ViewModels.Visita;
using System.Collections.Generic;

namespace Melbevex.Validators
{
    public class VisitaValidator
    {
        public VisitaValidator(NovaVisitaViewModel viewModel)
        {
            // The list is created once per instance and never cleared, so each later Validar call
            // appends the same messages again.
            Erros = new List<string>();
            ViewModel = viewModel;
        }

        public NovaVisitaViewModel ViewModel { get; set; }

        //Private
        private List<string> Erros { get; set; }

        public List<string> Validar()
        {
            ValidarObservacoes();
            ValidarTipoDeObservacao();
            return Erros;
        }

        private void ValidarObservacoes()
        {
            if (string.IsNullOrWhiteSpace(ViewModel.Observacoes))
            {
                Erros.Add("A observação é obrigatória.");
            }
        }

        private void ValidarTipoDeObservacao()
        {
            if (ViewModel.SelectedTipoDeObservacao is null)
            {
                Erros.Add("O tipo da observação é obrigatório.");
            }
        }
    }
}

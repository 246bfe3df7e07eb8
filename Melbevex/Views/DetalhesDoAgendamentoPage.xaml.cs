/*
 * Binds the given DetalhesDoAgendamentoViewModel to the page, and its click handlers push pages
 * built from ViewModel.Agendamento: NovoAgendamentoPage receives Agendamento itself, and
 * NovaVisitaPage receives a new VisitaViewModel.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbevex.ViewModels;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalhesDoAgendamentoPage : ContentPage
    {
        DetalhesDoAgendamentoViewModel ViewModel;

        public DetalhesDoAgendamentoPage(DetalhesDoAgendamentoViewModel viewModel)
        {
            InitializeComponent();

            // The view model is also kept in a field so the handlers can read Agendamento without
            // casting BindingContext.
            BindingContext = ViewModel = viewModel;
        }

        async void ReagendarVisita_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new NovoAgendamentoPage(this.ViewModel.Agendamento));

        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
        }
        async void Visitar_Clicked(object sender, EventArgs e)
        {
            // Only Prescritor and the Agendamento Id are set here, and the other VisitaViewModel
            // properties keep their defaults.
            await Navigation.PushAsync(new NovaVisitaPage(new VisitaViewModel()
            {
                Prescritor = ViewModel.Agendamento.Prescritor,
                AgendamentoId = ViewModel.Agendamento.Id
            }));
        }
    }
}

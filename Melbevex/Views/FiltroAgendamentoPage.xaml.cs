/*
 * Edits a scheduling filter through a bound FiltroAgendamentoViewModel; saving publishes that view
 * model under the "FiltroAgendamento" message and returns to the previous page.
 */
using Melbevex.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltroAgendamentoPage : ContentPage
    {
        /// <summary>
        /// Casts BindingContext on each read, so it returns whichever view model is current,
        /// including one swapped in by clearing.
        /// </summary>
        public FiltroAgendamentoViewModel ViewModel => (FiltroAgendamentoViewModel)BindingContext;


        public FiltroAgendamentoPage()
        {
            InitializeComponent();
            BindingContext = new FiltroAgendamentoViewModel();
        }

        public FiltroAgendamentoPage(FiltroAgendamentoViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }

        async void LimparFiltros_Clicked(object sender, EventArgs e)
        {
            // Clears the filters by binding a fresh view model; the previously bound instance is
            // not modified here.
            BindingContext = new FiltroAgendamentoViewModel();
        }

        async void Save_Clicked(object sender, EventArgs e)
        {
            // Sent before popping, so subscribers get the filter while this page is still on the
            // navigation stack.
            MessagingCenter.Send(this, "FiltroAgendamento", ViewModel);
            await Navigation.PopAsync();
        }
    }
}

/*
 * Shows a list of prescribers, which its view model loads as the page is built. Tapping one opens
 * either a new-visit page or a new-scheduling page, chosen by the constructor flag, with the
 * chosen prescriber already filled in.
 */
using System;
using Melbevex.ViewModels.Visita;
using Melbevex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbevex.Views;
using Melbevex.ViewModels.Agendamento;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelecionarPrescritor : ContentPage
    {
        /// <summary>
        /// Fixed for the page's lifetime: true leads to the visit flow, false to the scheduling
        /// flow.
        /// </summary>
        public readonly bool Visita;

        public SelecionarPrescritor(bool visita)
        {
            InitializeComponent();
            Visita = visita;
            // This must be set before the load command runs, because ViewModel is just a cast of
            // BindingContext.
            BindingContext = new SelecionarPrescritorViewModel();
            Title = "Selecione um Prescritor";
            ViewModel.LoadItemsCommand.Execute(null);
        }

        SelecionarPrescritorViewModel ViewModel => (SelecionarPrescritorViewModel)BindingContext;

		/// <summary>
		/// Selection is cleared after navigating, so the same doctor can be tapped again.
		/// </summary>
		async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
		{
            if (!(args.SelectedItem is PrescritorViewModel item))
                return;

            if (Visita)
            {
                await Navigation.PushAsync(new NovaVisitaPage(new VisitaViewModel()
                {
                    PrescritorId = item.Id,
                    Prescritor = item,
                }));
            }
            else
            {
                // The scheduling date starts at the current local date and time.
                await Navigation.PushAsync(new NovoAgendamentoPage(new NovoAgendamentoViewModel()
                {
                    PrescritorId = item.Id,
                    Prescritor = item,
                    DataDoAgendamento = DateTime.Now
                }));
            }

            // Clearing the selection fires the event again with a null item, which the type check
            // above ignores.
            ListaPrescritor.SelectedItem = null;
        }
    }
}

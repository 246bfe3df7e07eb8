/*
 * Xamarin.Forms page listing recent sales for one prescriber: it builds its view model from that
 * prescriber and reloads the list each time it appears.
 */
using Melbevex.Models;
using Melbevex.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UltimasVendasPage : ContentPage
    {
        /// <summary>
        /// The cast throws if BindingContext is replaced with another type.
        /// </summary>
        UltimasVendasViewModel ViewModel => (UltimasVendasViewModel)BindingContext;

        public UltimasVendasPage(PrescritorViewModel prescritor)
        {   
            InitializeComponent();
            Title = "Últimas Vendas";
            BindingContext = new UltimasVendasViewModel(prescritor);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so the list refreshes after returning here.
            ViewModel.LoadItemsCommand.Execute(null);
        }
    }
}

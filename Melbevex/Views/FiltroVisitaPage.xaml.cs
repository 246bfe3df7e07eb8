/*
 * Binds a visit filter for editing, creating an empty one when none is passed. Clearing swaps in a
 * new empty filter, and saving sends the currently bound object under the FiltroVisita message and
 * then pops the page.
 */
using Melbevex.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltroVisitaPage : ContentPage
    {
        public FiltroVisitaViewModel ViewModel => (FiltroVisitaViewModel)BindingContext;

        public FiltroVisitaPage(FiltroVisitaViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel ?? new FiltroVisitaViewModel();
        }

        void LimparFiltros_Clicked(object sender, EventArgs e)
        {
            // A new object is bound, so the filter passed in keeps its old values.
            BindingContext = new FiltroVisitaViewModel();
        }

        async void Save_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, "FiltroVisita", ViewModel);
            await Navigation.PopAsync();
        }
    }
}

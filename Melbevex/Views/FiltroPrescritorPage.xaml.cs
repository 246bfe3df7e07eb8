/*
 * Binds a prescritor filter for editing. Clearing swaps in a new empty filter, and saving sends
 * the bound one under the FiltroPrescritor message, which the prescritor list subscribes to, then
 * pops the page.
 */
using Melbevex.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltroPrescritorPage : ContentPage
    {
        public FiltroPrescritorViewModel ViewModel => (FiltroPrescritorViewModel)BindingContext;

        public FiltroPrescritorPage(FiltroPrescritorViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel ?? new FiltroPrescritorViewModel();
        }

        void LimparFiltros_Clicked(object sender, EventArgs e)
        {
            BindingContext = new FiltroPrescritorViewModel();
        }

        async void Save_Clicked(object sender, EventArgs e)
        {
            // The message is sent before the pop, so the list has the new filter when it
            // reappears.
            MessagingCenter.Send(this, "FiltroPrescritor", ViewModel);
            await Navigation.PopAsync();
        }
    }
}

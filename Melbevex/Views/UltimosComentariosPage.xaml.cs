/*
 * Shows the latest comments for one prescritor: the constructor binds a new
 * UltimasObservacoesViewModel for it, and each time the page appears it runs that view model's
 * load command again.
 */
using Melbevex.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UltimosComentariosPage : ContentPage
    {
        UltimasObservacoesViewModel ViewModel => (UltimasObservacoesViewModel)BindingContext;

        public UltimosComentariosPage(PrescritorViewModel prescritor)
        {
            InitializeComponent();
            BindingContext = new UltimasObservacoesViewModel(prescritor);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.LoadItemsCommand.Execute(null);
        }
    }
}

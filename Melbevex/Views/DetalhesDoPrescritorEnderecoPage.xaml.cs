/*
 * Shows the addresses page: the constructor has the passed PrescritorViewModel load its states,
 * then makes that view model the page's binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbevex.ViewModels;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalhesDoPrescritorEnderecoPage : ContentPage
    {
        /// <summary>
        /// The cast throws if the binding context is later set to an object of another type.
        /// </summary>
        private PrescritorViewModel ViewModel => (PrescritorViewModel)BindingContext;
        public DetalhesDoPrescritorEnderecoPage(PrescritorViewModel viewModel)
        {
            InitializeComponent();
            Title = "Endereços";
            viewModel.CarregarEstados();
            BindingContext = viewModel;
        }
    }
}

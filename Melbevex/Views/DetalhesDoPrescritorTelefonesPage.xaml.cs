/*
 * Shows a Xamarin.Forms page titled "Telefones" whose XAML bindings read from the
 * PrescritorViewModel handed to its constructor.
 */
using Melbevex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalhesDoPrescritorTelefonesPage : ContentPage
    {
        /// <summary>
        /// Casts BindingContext back to the view model; it yields null if no context is set.
        /// </summary>
        PrescritorViewModel ViewModel
        {
            get => (PrescritorViewModel)BindingContext;
        }


        public DetalhesDoPrescritorTelefonesPage(PrescritorViewModel viewModel)
        {
            InitializeComponent();
            Title = "Telefones";
            BindingContext = viewModel;
        }
    }
}

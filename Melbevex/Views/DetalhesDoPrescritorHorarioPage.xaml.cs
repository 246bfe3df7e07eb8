/*
 * Builds the XAML page, sets its fixed title and binds it to the given PrescritorViewModel, which
 * the ViewModel property reads back.
 */
using Melbevex.ViewModels;
using Plugin.LocalNotifications;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalhesDoPrescritorHorarioPage : ContentPage
    {
        /// <summary>
        /// The cast throws InvalidCastException if BindingContext is later set to an object of
        /// another type.
        /// </summary>
        private PrescritorViewModel ViewModel => (PrescritorViewModel)BindingContext;

        public DetalhesDoPrescritorHorarioPage(PrescritorViewModel viewModel)
        {
            InitializeComponent();

            Title = "Melhores horários";

            BindingContext = viewModel;
        }
    }
}

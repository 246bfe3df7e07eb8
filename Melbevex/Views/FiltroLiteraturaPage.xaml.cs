using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltroLiteraturaPage : ContentPage
    {
       /// <summary>
       /// Casts BindingContext, so it returns whichever filter object is bound at that moment,
       /// including one replaced by clearing.
       /// </summary>
       private ViewModels.FiltroLiteraturaViewModel ViewModel => (ViewModels.FiltroLiteraturaViewModel)BindingContext;
        /// <summary>
        /// Binds a literature filter for editing. Clearing swaps in a new empty filter, and saving
        /// sends the bound one under the FiltroLiteratura message, which the literature list
        /// subscribes to, then leaves the page.
        /// </summary>
        public FiltroLiteraturaPage(ViewModels.FiltroLiteraturaViewModel filtroViewModel)
        {
            InitializeComponent();
            BindingContext = filtroViewModel ?? new ViewModels.FiltroLiteraturaViewModel();
        }

        void LimparFiltros_Clicked(object sender, System.EventArgs e)
        {
            // Clearing replaces the object instead of resetting it, so the filter passed in keeps
            // its old values; Save sends this new one.
            BindingContext = new ViewModels.FiltroLiteraturaViewModel();
        }

        async void Save_Clicked(object sender, System.EventArgs e)
        { 
            MessagingCenter.Send<FiltroLiteraturaPage, ViewModels.FiltroLiteraturaViewModel>(this, "FiltroLiteratura", ViewModel);
            await Navigation.PopAsync();
        }
    }
}

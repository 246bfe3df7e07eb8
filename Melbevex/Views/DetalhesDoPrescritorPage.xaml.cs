/*
 * Shows a prescriber's details, bound to the PrescritorViewModel passed to the constructor. Each
 * button handler pushes another page onto the navigation stack and hands it this same view model,
 * so the pushed pages share its state. The visit page instead gets a new VisitaViewModel seeded
 * from it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbevex.ViewModels;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalhesDoPrescritorPage : ContentPage
    {
        /// <summary>
        /// Casts BindingContext, so it throws if BindingContext is ever set to another type.
        /// </summary>
        PrescritorViewModel ViewModel
        {
            get { return (PrescritorViewModel)BindingContext; }
        }

        public DetalhesDoPrescritorPage(PrescritorViewModel viewModel)
        {
            InitializeComponent();

            Title = "Dados Gerais";
            // The click handlers read ViewModel from BindingContext, so it must be set here.
            BindingContext = viewModel;
        }


        async void Telefone_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new DetalhesDoPrescritorTelefonesPage(ViewModel));
        }

        async void Enderecos_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new DetalhesDoPrescritorEnderecoPage(ViewModel));
        }

        async void Horarios_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new DetalhesDoPrescritorHorarioPage(ViewModel));
        }

        async void Editar_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new NovoPrescritorPage(ViewModel));
        }

        async void Visitar_Clicked(object sender, EventArgs e)
        {
            // The visit is linked to the prescriber by Id, copied at the moment of the click.
            await Navigation.PushAsync(new NovaVisitaPage(new VisitaViewModel()
            {
                PrescritorId = ViewModel.Id,
                Prescritor = ViewModel,
            }));
        }
    }
}

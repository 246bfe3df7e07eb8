/*
 * Second step of a prescriber form: the page fills in any missing phone entries on the shared view
 * model, binds to it, and chains the phone fields so finishing one moves focus to the next.
 * Tapping the next button validates, then either alerts or opens the address page with the same
 * view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melbevex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TelefonesDoPrescritorPage : ContentPage
    {
        public TelefonesDoPrescritorPage(PrescritorViewModel viewModel)
        {
            // Null phone entries are replaced first, so bindings to their nested properties have
            // an object to write into.
            viewModel.Celular = viewModel.Celular ?? new TelefoneViewModel();
            viewModel.Telefone = viewModel.Telefone ?? new TelefoneViewModel();
            viewModel.TelefoneResidencial = viewModel.TelefoneResidencial ?? new TelefoneViewModel();

            InitializeComponent();
            Title = "Passo 2";
            BindingContext = viewModel;
            InicializarTabulacao();
        }

        public PrescritorViewModel ViewModel => (PrescritorViewModel)BindingContext;
        void Celular_Completed(object sender, EventArgs e)
        {
            Telefone.Focus();
        }

        void InicializarTabulacao()
        {
            Celular.Completed += Celular_Completed;
            Telefone.Completed += Telefone_Completed;
        }

        async void Proximo_Clicked(object sender, EventArgs e)
        {
            var result = ValidarForm();

            // The first entry is only the header, so just a count above one means errors were
            // added.
            if (result.Count > 1)
            {
                await DisplayAlert("Validação", String.Join("\n\r - ", result), "Ok");
                return;
            }

            await Navigation.PushAsync(new EnderecoDoPrescritorPage(ViewModel));
        }

        void Telefone_Completed(object sender, EventArgs e)
        {
            TelefoneResidencial.Focus();
        }

        /// <summary>
        /// Its first element is a header line, not an error.
        /// </summary>
        List<string> ValidarForm()
        {
            return new List<string>
            {
                "Os seguintes devem ser preenchidos:"
            };
        }
    }
}

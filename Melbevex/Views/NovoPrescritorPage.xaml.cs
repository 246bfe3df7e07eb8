/*
 * Form page for creating or editing a prescriber. Each constructor sets a PrescritorViewModel as
 * the binding context, and the rest of the page reads it through ViewModel. Completed handlers,
 * wired at construction, move keyboard focus from one entry to the next. The next button checks
 * name and CRM, then either lists the missing fields or pushes TelefonesDoPrescritorPage with the
 * same view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbevex.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melbevex.Services;
using Melbevex.ViewModels;
using Melbevex.ViewModels.Prescritores;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NovoPrescritorPage : ContentPage
    {
        /// <summary>
        /// Casts BindingContext on every read, so both constructors must set a PrescritorViewModel
        /// before any handler runs.
        /// </summary>
        public PrescritorViewModel ViewModel => (PrescritorViewModel)BindingContext;
        public NovoPrescritorPage()
        {
            InitializeComponent();
            Title = "Novo Prescritor";

            BindingContext = new PrescritorViewModel();
            InicilizarTabulacao();
        }
        public NovoPrescritorPage(PrescritorViewModel viewModel)
        {
            InitializeComponent();
            Title = "Editar Prescritor";

            // A missing birth date is replaced with 1 January 2000 so the date field starts with a
            // value; an existing date is kept.
            viewModel.DataNascimento = !viewModel.DataNascimento.HasValue ? new DateTime(2000, 01, 01) : viewModel.DataNascimento;

            BindingContext = viewModel;
            if (viewModel.MelhoresHorarios == null)
            {
                viewModel.MelhoresHorarios = new HorarioPrescritorViewModel();
            }
            viewModel.CarregarEstados();
            InicilizarTabulacao();
        }

        /// <summary>
        /// Return on each entry moves focus along Nome, Email, CpfCnpj, Crm, DocumentoDeIdentidade,
        /// Secretaria, and separately along AniversarioSecretaria, HorarioAbertura,
        /// HorarioFechamento.
        /// </summary>
        private void InicilizarTabulacao()
        {
            Nome.Completed += Nome_Completed;
            Email.Completed += Email_Completed;
            CpfCnpj.Completed += CpfCnpj_Completed;
            Crm.Completed += Crm_Completed;
            DocumentoDeIdentidade.Completed += DocumentoDeIdentidade_Completed;

            AniversarioSecretaria.Completed += AniversarioSecretaria_Completed;
            HorarioAbertura.Completed += HorarioAbertura_Completed;
        }

        private void DocumentoDeIdentidade_Completed(object sender, EventArgs e)
        {
            Secretaria.Focus();
        }

        private void Crm_Completed(object sender, EventArgs e)
        {
            DocumentoDeIdentidade.Focus();
        }

        private void CpfCnpj_Completed(object sender, EventArgs e)
        {
            Crm.Focus();
        }

        private void AniversarioSecretaria_Completed(object sender, EventArgs e)
        {
            HorarioAbertura.Focus();
        }

        private void HorarioAbertura_Completed(object sender, EventArgs e)
        {
            HorarioFechamento.Focus();
        }

        private void Email_Completed(object sender, EventArgs e)
        {
            CpfCnpj.Focus();
        }

        private void Nome_Completed(object sender, EventArgs e)
        {
            Email.Focus();
        }

        private async void Proximo_Clicked(object sender, EventArgs e)
        {
            var erros = ValidarForm();
            // The list always holds the header line, so more than one item means a field is
            // missing; an empty Nome with CRM filled gives two items and the alert.
            if (erros.Count > 1)
            {
                // The separator puts each missing field on its own " - " line after the header.
                await DisplayAlert("Validação", String.Join("\n\r - ", erros), "Ok");
            }
            else
            {
                await Navigation.PushAsync(new TelefonesDoPrescritorPage(ViewModel));
            }
        }

        private List<string> ValidarForm()
        {
            var msg = new List<string>();
            msg.Add("Os seguintes devem ser preenchidos:");
            if (string.IsNullOrWhiteSpace(ViewModel.Nome))
            {
                msg.Add("Nome");
            }
            if (string.IsNullOrWhiteSpace(ViewModel.Crm))
            {
                msg.Add("CRM");
            }

            return msg;
        }

        private void SetLocalizacao_Clicked(object sender, EventArgs e)
        {
            // Waits for the position on a pool thread, then sets the bound properties on the main
            // thread; a null position clears latitude and longitude and shows no toast.
            Task.Run(() =>
            {
                var pos = new GeoLocalizacaoViewServices().GetCurrentPosition().Result;
                Device.BeginInvokeOnMainThread(() =>
                {
                    ViewModel.Latitude = pos?.Latitude;
                    ViewModel.Longitude = pos?.Longitude;
                    if (pos != null)
                    {
                        DependencyService.Get<Util.IMessage>().LongAlert("Localização feita com sucesso!");
                    }
                });
            });
        }
    }
}

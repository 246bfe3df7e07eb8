/*
 * Collects a prescriber's commercial and residential addresses as step three of a form whose pages
 * share one PrescritorViewModel. Typing a CEP of eight or more characters looks it up on a
 * background task and copies street, complement, city, district and state into the matching
 * address. The Completed handlers move focus from field to field, from the commercial CEP through
 * the residential complement. The Proximo button checks the form, requiring the commercial address
 * and checking the residential one only when its CEP is filled. It then hands the same view model
 * to the next page.
 */
using Melbevex.CrossCutting.Services;
using Melbevex.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnderecoDoPrescritorPage : ContentPage
    {
        /// <summary>
        /// The CEP handlers run a lookup only while these flags are true; the constructor sets both
        /// to true.
        /// </summary>
        public bool ChangeCepComercial { get; private set; }
        public bool ChangeCepResidencial { get; private set; }
        /// <summary>
        /// Casts the binding context assigned in the constructor, so it is meant to be read only
        /// after construction.
        /// </summary>
        public PrescritorViewModel ViewModel => (PrescritorViewModel)base.BindingContext;

        public EnderecoDoPrescritorPage(PrescritorViewModel viewModel)
        {
            // Missing addresses are created here so the bindings, the CEP lookups and ValidarForm
            // can read their members without null checks.
            viewModel.EnderecoComercial = viewModel.EnderecoComercial ?? new EnderecoViewModel();
            viewModel.EnderecoResidencial = viewModel.EnderecoResidencial ?? new EnderecoViewModel();

            InitializeComponent();
            this.Title = "Passo 3";
            base.BindingContext = viewModel;
            ChangeCepComercial = true;
            ChangeCepResidencial = true;
            InicializarTabulacao();
        }

        private void ComercialCep_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!ChangeCepComercial) return;

            // The lookup runs off the UI thread and is started on every text change, so each
            // keystroke that leaves eight or more characters starts another lookup.
            Task.Run(() =>
            {
                if (e.NewTextValue.Length >= 8)
                {
                    using (var buscaCepServices = new BuscaCepServices())
                    {
                        var cep = buscaCepServices.BuscarCep(e.NewTextValue);
                        // Interpolation turns a null Logradouro into an empty string, while the
                        // other fields are copied exactly as returned.
                        ViewModel.EnderecoComercial.Rua = $"{cep.Logradouro}";
                        ViewModel.EnderecoComercial.Complemento = cep.Complemento;
                        ViewModel.EnderecoComercial.Cidade = cep.Localidade;
                        ViewModel.EnderecoComercial.Bairro = cep.Bairro;
                        // FirstOrDefault gives null when no state matches the returned UF (an unknown
                        // CEP); the address then has no state (EstadoId 0).
                        ViewModel.SelectedEstadoComercial = ViewModel.Estados.FirstOrDefault(x => x.Uf == cep.UF);
                        ViewModel.EnderecoComercial.EstadoId = ViewModel.SelectedEstadoComercial?.CodigoIbge ?? 0;
                    }
                }
            });
        }

        private void EnderecoComercialCep_Completed(object sender, EventArgs e)
        {
            EnderecoComercialRua.Focus();
        }

        private void EnderecoComercialComplemento_Completed(object sender, EventArgs e)
        {
            EnderecoResidencialCep.Focus();
        }

        private void EnderecoComercialNumero_Completed(object sender, EventArgs e)
        {
            EnderecoComercialComplemento.Focus();
        }

        private void EnderecoComercialRua_Completed(object sender, EventArgs e)
        {
            EnderecoComercialNumero.Focus();
        }

        private void EnderecoResidencialCep_Completed(object sender, EventArgs e)
        {
            EnderecoResidencialRua.Focus();
        }

        private void EnderecoResidencialNumero_Completed(object sender, EventArgs e)
        {
            EnderecoResidencialComplemento.Focus();
        }

        private void EnderecoResidencialRua_Completed(object sender, EventArgs e)
        {
            EnderecoResidencialNumero.Focus();
        }

        /// <summary>
        /// The chain runs commercial CEP, street, number, complement, then residential CEP, street,
        /// number, and then the residential complement.
        /// </summary>
        private void InicializarTabulacao()
        {
            EnderecoComercialCep.Completed += EnderecoComercialCep_Completed;
            EnderecoComercialRua.Completed += EnderecoComercialRua_Completed;
            EnderecoComercialNumero.Completed += EnderecoComercialNumero_Completed;
            EnderecoComercialComplemento.Completed += EnderecoComercialComplemento_Completed;
            EnderecoResidencialCep.Completed += EnderecoResidencialCep_Completed;
            EnderecoResidencialRua.Completed += EnderecoResidencialRua_Completed;
            EnderecoResidencialNumero.Completed += EnderecoResidencialNumero_Completed;
        }

        private async void Proximo_Clicked(object sender, EventArgs e)
        {
            var erros = ValidarForm();

            // The list always begins with its header line, so a count above one means a check
            // failed. For example, ["Os seguintes devem ser preenchidos:", "Rua comercial"] joins
            // to the header, then "\n\r - Rua comercial".
            if (erros.Count > 1)
            {
                await DisplayAlert("Validação", string.Join("\n\r - ", erros), "Ok");
                return;
            }

            // The same view model instance moves to the next step, carrying everything entered so
            // far.
            await Navigation.PushAsync(new MelhorHorarioPrescritorPage(ViewModel));
        }

        private void ResidencialCep_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!ChangeCepResidencial) return;

            Task.Run(() =>
            {
                if (e.NewTextValue.Length >= 8)
                {
                    using (var buscaCepServices = new BuscaCepServices())
                    {
                        var cep = buscaCepServices.BuscarCep(e.NewTextValue);
                        ViewModel.EnderecoResidencial.Rua = $"{cep.Logradouro}";
                        ViewModel.EnderecoResidencial.Complemento = cep.Complemento;
                        ViewModel.EnderecoResidencial.Cidade = cep.Localidade;
                        ViewModel.EnderecoResidencial.Bairro = cep.Bairro;
                        ViewModel.SelectedEstadoResidencial = ViewModel.Estados.FirstOrDefault(x => x.Uf == cep.UF);
                        ViewModel.EnderecoResidencial.EstadoId = ViewModel.SelectedEstadoResidencial?.CodigoIbge ?? 0;
                    }
                }
            });
        }

        /// <summary>
        /// Returns the header plus one message per failed check; the caller treats a count of
        /// exactly one as valid.
        /// </summary>
        private List<string> ValidarForm()
        {
            var lista = new List<string> { "Os seguintes devem ser preenchidos:" };

            // An empty CEP and a short CEP give different messages: "1234" adds "CEP comercial
            // (inválido)".
            if (string.IsNullOrWhiteSpace(ViewModel.EnderecoComercial.Cep))
                lista.Add("CEP comercial");
            else if (ViewModel.EnderecoComercial.Cep.Length < 8)
                lista.Add("CEP comercial (inválido)");

            if (string.IsNullOrWhiteSpace(ViewModel.EnderecoComercial.Rua))
                lista.Add("Rua comercial");

            // A number of zero or less counts as not filled in.
            if (ViewModel.EnderecoComercial.Numero <= 0)
                lista.Add("Número comercial");

            // The residential address is optional, and its street and number are checked only once
            // a residential CEP has been typed.
            if (!string.IsNullOrWhiteSpace(ViewModel.EnderecoResidencial.Cep))
            {
                if (ViewModel.EnderecoResidencial.Cep.Length < 8)
                    lista.Add("CEP residencial (inválido)");

                if (string.IsNullOrWhiteSpace(ViewModel.EnderecoResidencial.Rua))
                    lista.Add("Rua residencial");

                if (ViewModel.EnderecoResidencial.Numero <= 0)
                    lista.Add("Número residencial");
            }

            return lista;
        }
    }
}

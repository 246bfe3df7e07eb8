/*
 * Shows the literature categories and lets the user open one or pull the list to sync literatures
 * from the server. Selecting a category pushes a listing page for that category's id. A refresh
 * first checks connectivity. If online, it runs on a background task: it reads the user's local
 * literature ids, fetches literatures from the API with those ids and the logged-in user's id,
 * account and token, saves them, and shows a local notification. Afterwards it stops the spinner
 * and reloads the categories from the view model.
 */
using Melbevex.CrossCutting.Exeptions;
using Melbevex.Services;
using Melbevex.ViewModels.Visita;
using Melbevex.Util;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SQLite;
using System;
using Melbevex.Applications.Services.Sincronizacoes;
using System.Threading.Tasks;
using Plugin.LocalNotifications;
using Melbevex.Applications.Services.Literaturas.Dtos;
using Plugin.Connectivity;
using Melbevex.Applications.Services.Literaturas;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoriaLiteraturaPage : ContentPage
    {
        /// <summary>
        /// Reads the view model through the binding context, so it yields null if BindingContext is
        /// ever set to another type.
        /// </summary>
        private CategoriaLiteraturaPageViewModel ViewModel
        {
            get
            {
                return this.BindingContext as CategoriaLiteraturaPageViewModel;
            }
        }

        public CategoriaLiteraturaPage()
        {
            InitializeComponent();
            this.Title = "Selecione a categoria";
            this.BindingContext = new CategoriaLiteraturaPageViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The command is assigned on every appearance, and it makes a pull-to-refresh run the
            // sync instead of a plain reload.
            CategoriasListView.RefreshCommand = new Command(() =>
            {
                this.Syncronizar();
            });
            // Reloads on every appearance, so data saved while the user was on other pages shows
            // up.
            ViewModel.LoadItemsCommand.Execute(null);
        }

        async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var categoria = args.SelectedItem as CategoriaDaLiteraturaDto;
            // SelectedItem can be null, for example when the selection is cleared, and nothing is
            // opened then.
            if (categoria == null)
                return;
            await Navigation.PushAsync(new ListagemDeLiteraturaPage(categoria.Id));
        }

        private void Syncronizar()
        {
            // The pull gesture has already set IsRefreshing, so the spinner must be cleared here
            // before returning, or it keeps spinning.
            if (!CrossConnectivity.Current.IsConnected)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    CategoriasListView.IsRefreshing = false;
                });
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Sincronização", "Sem conexão com a internet", "OK");
                });
                return;
            }
            // Database and network work run off the UI thread, which is why every UI change inside
            // goes through BeginInvokeOnMainThread.
            Task.Run(async () =>
            {
                try
                {
                    var conexao = DadosDoUsuarioLogado.Conexao.GetConnection();
                    using (var literaturaServices = new LiteraturaServices(conexao))
                    using (var literaturaSynViewServices = new LiteraturaSynViewServices())
                    using (var sincronizacaoServices = new SincronizacaoServices(conexao))
                    {
                        var idsLiteraturas = literaturaServices.GetAllIds(DadosDoUsuarioLogado.UsuarioDto.Id);
                        var literaturasDaApi = sincronizacaoServices.GetLiteraturas(DadosDoUsuarioLogado.UsuarioDto.Id, DadosDoUsuarioLogado.UsuarioDto.ContaId, DadosDoUsuarioLogado.Token, idsLiteraturas);
                        // Awaited, so the success notification shows only after saving finishes
                        // and its errors reach the catch blocks below.
                        await literaturaSynViewServices.CriarLiteraturasAsync(DadosDoUsuarioLogado.UsuarioDto, literaturasDaApi);
                        CrossLocalNotifications.Current.Show("Sincronização das Literaturas", "As Literaturas foram baixadas com sucesso.");
                    }
                }
                catch (AppException ex)
                {
                    // AppException messages are shown to the user as they are, while any other
                    // failure gets a generic retry message.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DisplayAlert("Sincronização", ex.Message, "OK");
                    });
                }
                catch (Exception)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DisplayAlert("Sincronização", "Ocorreu um erro ao sincronizar os dados, tente novamente", "OK");
                    });
                }
                finally
                {
                    // Runs after both success and failure, so the spinner always stops and the
                    // list is rebuilt from local data.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        CategoriasListView.IsRefreshing = false;
                    });
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ViewModel.LoadItemsCommand.Execute(null);
                    });
                }
            });
        }
    }
}

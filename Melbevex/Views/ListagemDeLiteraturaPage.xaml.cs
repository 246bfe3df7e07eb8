/*
 * Lists literature documents, opens a tapped one through a platform service, and downloads new
 * ones from a remote API on pull-to-refresh. The BindingContext is a ListagemDeLiteraturaViewModel
 * built around a filter view model, and the toolbar hands that same filter instance to the filter
 * page. OnAppearing wires the list's refresh command to Syncronizar and reloads items. Sync runs
 * on a background task and sends every UI change back to the main thread.
 */
using System;
using System.Threading.Tasks;
using Melbevex.Applications.Services.Literaturas;
using Melbevex.Applications.Services.Sincronizacoes;
using Melbevex.CrossCutting.Exeptions;
using Melbevex.Services;
using Melbevex.Util;
using Melbevex.ViewModels;
using Melbevex.ViewModels.Literatura;
using Plugin.Connectivity;
using Plugin.LocalNotifications;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListagemDeLiteraturaPage : ContentPage
    {      
        public ListagemDeLiteraturaPage()
        {
            InitializeComponent();

            // With no category given, the list starts from an empty filter.
            BindingContext = new ListagemDeLiteraturaViewModel(new FiltroLiteraturaViewModel());            
        }

        public ListagemDeLiteraturaPage(Guid categoriaId)
        {
            InitializeComponent();

            BindingContext = new ListagemDeLiteraturaViewModel(new FiltroLiteraturaViewModel() 
            {
                CategoriaId = categoriaId
            });
        }

        /// <summary>
        /// The cast holds only while BindingContext stays the view model set by a constructor; any
        /// other object makes it throw InvalidCastException.
        /// </summary>
        private ListagemDeLiteraturaViewModel ViewModel => (ListagemDeLiteraturaViewModel)BindingContext;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The command is rebuilt on each appearance and replaces the previous one.
            LiteraturasListView.RefreshCommand = new Command(() => Syncronizar());

            // Reloading on every appearance also refreshes the list when navigation returns from
            // the filter page.
            ViewModel.LoadItemsCommand.Execute(null);
        }


        void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            // Setting SelectedItem to null at the end raises this event again with a null item,
            // and this check ends that second call.
            if (!(args.SelectedItem is LiteraturaViewModel item))
            {
                return;
            }

            var gerenciarApp = DependencyService.Get<Util.IGerenciarApp>(DependencyFetchTarget.GlobalInstance);
            try
            {
                gerenciarApp.AbrirArquivo(item.NomeComExtensao, item.Extensao.ToLower());
            }
            catch (Exception ex)
            {
                // If the file cannot be opened, its local record is deleted, the error is shown
                // and the list is reloaded, so the entry disappears.
                using (var servico = new LiteraturaServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
                {
                    servico.Delete(item.Id);

                    DisplayAlert("Arquivo", ex.Message, "OK");

                    ViewModel.ExecuteLoadItemsCommand();
                }
            }

            // Clearing the selection lets the same document be opened again with another tap.
            LiteraturasListView.SelectedItem = null;
        }

        private void Syncronizar()
        {
            // When offline, the spinner is stopped and an alert shown without starting any
            // background work.
            if (!CrossConnectivity.Current.IsConnected)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    LiteraturasListView.IsRefreshing = false;
                });

                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Sincronização", "Sem conexão com a internet. Conecte na internet para realizar a sincronização.", "OK");
                });

                return;
            }

            // The task is not awaited, so the refresh command returns at once while the spinner
            // keeps running until the finally block stops it.
            Task.Run(async () =>
            {
                try
                {
                    var conexao = DadosDoUsuarioLogado.Conexao.GetConnection();

                    using (var literaturaServices = new LiteraturaServices(conexao))
                    using (var sincronizacaoServices = new SincronizacaoServices(conexao))
                    using (var literaturaSynViewServices = new LiteraturaSynViewServices())
                    {
                        // The ids already stored for this user are passed to the API call as
                        // literaturasExistentes.
                        var idsLiteraturas = literaturaServices.GetAllIds(DadosDoUsuarioLogado.UsuarioDto.Id);

                        var literaturasDaApi = sincronizacaoServices
                            .GetLiteraturas(
                                usuarioId: DadosDoUsuarioLogado.UsuarioDto.Id,
                                contaId: DadosDoUsuarioLogado.UsuarioDto.ContaId,
                                token: DadosDoUsuarioLogado.Token,
                                literaturasExistentes: idsLiteraturas);

                        // The notification below is shown only if this await completes without
                        // throwing.
                        await literaturaSynViewServices.CriarLiteraturasAsync(DadosDoUsuarioLogado.UsuarioDto, literaturasDaApi);

                        //notificacao
                        CrossLocalNotifications.Current.Show("Sincronização das Literaturas", "As Literaturas foram baixadas com sucesso.");
                    }
                }
                catch (AppException ex)
                {
                    // An AppException's own message is shown; any other exception gets a generic
                    // retry message.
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
                    // The finally block runs whatever the outcome, so the spinner always stops and
                    // the list always reloads, even after a failure.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        LiteraturasListView.IsRefreshing = false;
                    });

                    //Dispara o Carregamento da View
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ViewModel.ExecuteLoadItemsCommand();
                    });
                }
            });
        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FiltroLiteraturaPage(ViewModel.FiltroViewModel));
        }
    }
}

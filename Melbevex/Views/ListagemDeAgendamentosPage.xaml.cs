/*
 * Shows the list of appointments from a list view model created in the constructor, and reloads
 * the items each time the page appears. Pull-to-refresh asks whether to send and receive data or
 * only send it, runs that sync off the UI thread, shows an alert if it fails, and then reloads the
 * list. Adding, selecting an item or opening the filter pushes another page.
 */
using System;
using System.Threading.Tasks;
using Melbevex.ViewModels;
using Melbevex.ViewModels.Agendamento;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbevex.Views {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListagemDeAgendamentosPage : ContentPage {

        public ListagemDeAgendamentosPage() {
            InitializeComponent();

            BindingContext = new ListagemDeAgendamentoViewModel();
            // This must come after the BindingContext assignment, because ViewModel casts
            // BindingContext.
            Title = ViewModel.Title;

            AgendamentosListView.RefreshCommand = new Command(() => Syncronizar());
        }

        /// <summary>
        /// The cast throws if BindingContext is replaced by an object of another type.
        /// </summary>
        public ListagemDeAgendamentoViewModel ViewModel => (ListagemDeAgendamentoViewModel)BindingContext;

        protected override void OnAppearing() {
            base.OnAppearing();
            ViewModel.LoadItemsCommand.Execute(null);
        }

        private async void AddItem_Clicked(object sender, EventArgs e) {
            await Navigation.PushAsync(new SelecionarPrescritor(false));
        }

        private async void OnItemSelected(object sender, SelectedItemChangedEventArgs args) {

            // Clearing the selection below raises this event again with a null item, and this
            // check returns in that case.
            if (!(args.SelectedItem is AgendamentoViewModel item))
                return;

            await Navigation.PushAsync(new DetalhesDoAgendamentoPage(new DetalhesDoAgendamentoViewModel(item)));

            // Clearing the selection lets the same appointment be tapped again after returning to
            // this page.
            AgendamentosListView.SelectedItem = null;
        }

        private void Syncronizar() {
            Task.Run(() => Device.BeginInvokeOnMainThread(async () => {
                // The check runs on the main thread, so a second refresh while a sync is running
                // returns at once.
                if (IsBusy) {
                    return;
                }

                IsBusy = true;
                var enviarEReceberDados = await DisplayAlert(title: "Atenção!", message: "Deseja enviar e receber os dados? isso pode ser um pouco demorado.", accept: "Enviar e receber",
                    "Somente enviar");
                try {
                    if (enviarEReceberDados) {
                        await Task.Run(() => ViewModel.ExecuteSincronizarCommand());
                        // The finally block below still runs on this return.
                        return;
                    }

                    await Task.Run(() => ViewModel.ExecuteSincronizarSomenteEnviarCommand());
                }
                catch (Melbevex.CrossCutting.Exeptions.AppException ex)
                {
                    Device.BeginInvokeOnMainThread(() => DisplayAlert(title: "Sincronização", message: ex.Message, "OK"));
                }
                catch (Exception)
                {
                    Device.BeginInvokeOnMainThread(() => DisplayAlert(title: "Sincronização", message: "Ocorreu um erro ao sincronizar os dados, tente novamente", "OK"));
                }
                finally
                {
                    IsBusy = false;
                    // The list reloads after every sync attempt, including failed ones.
                    ViewModel.ExecuteLoadItemsCommand();
                }

            }));
        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e) {
            // An existing filter view model is reused, so earlier filter choices carry over.
            await this.Navigation.PushAsync(new FiltroAgendamentoPage(ViewModel.FiltroViewModel ?? new FiltroAgendamentoViewModel()));
        }
    }
}

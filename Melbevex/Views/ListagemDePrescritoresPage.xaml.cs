/*
 * Lists prescribers on a Xamarin.Forms page bound to its own view model, reloading the list each
 * time the page appears. Tapping a row re-reads that prescriber through the prescriber service
 * before opening its detail page. The toolbar opens a filter page that shares the view model's
 * filter object. Pull-to-refresh starts a sync: the user chooses between sending and receiving or
 * only sending, the chosen view model method runs off the UI thread, and failures are shown as
 * alerts.
 */
using Melbevex.CrossCutting.Exeptions;
using Melbevex.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListagemDePrescritoresPage : ContentPage
    {
        public ListagemDePrescritoresPage()
        {
            InitializeComponent();
            
            // ViewModel casts BindingContext, so assigning any other type here would make
            // OnAppearing throw an InvalidCastException.
            BindingContext = new ListagemDePrescritoresViewModel();

            Title = "Prescritores";
            PrescritoresListView.RefreshCommand = new Command(() => Syncronizar());
        }
        
        ListagemDePrescritoresViewModel ViewModel => (ListagemDePrescritoresViewModel)BindingContext;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so returning from the new, detail or filter pages reloads
            // the list.
            ViewModel.LoadItemsCommand.Execute(null);
        }

        async void AddItem_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new NovoPrescritorPage());
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            // Null selections return early, including the one raised when the selection is cleared
            // below.
            if (!(args.SelectedItem is PrescritorViewModel item))
                return;
            
            using (var service = new Applications.Services.Prescritores.PrescritorServices(Util.DadosDoUsuarioLogado.Conexao.GetConnection()))
            {
                var prescritor = service.GetById(item.Id, true);
                // The last visit date is read before the mapped DTO replaces the item and is
                // copied back afterwards, because the detail page receives the mapped item.
                var dataUltimaVisita = item.DataUltimaVisita;
                item = AutoMapper.Mapper.Map<Applications.Services.Prescritores.Dtos.PrescritorDto, PrescritorViewModel>(prescritor);
                item.DataUltimaVisita = dataUltimaVisita;
            }

            await Navigation.PushAsync(new DetalhesDoPrescritorPage(item));

            // Clearing the selection lets the same row be tapped again.
            PrescritoresListView.SelectedItem = null;
        }
        
        async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // The filter page gets the view model's own FiltroViewModel instance, so changes made
            // there land on the object this view model holds.
            await Navigation.PushAsync(new FiltroPrescritorPage(this.ViewModel.FiltroViewModel));
        }
        
        private void Syncronizar()
        {
            System.Threading.Tasks.Task.Run(() => Device.BeginInvokeOnMainThread(
                async () =>
                {
                    // Blocks a second sync while one is still running.
                    if (IsBusy) return;
                    IsBusy = true;

                    var enviarEReceberDados = await DisplayAlert("Atenção!", "Deseja enviar e receber os dados? isso pode ser um pouco demorado.", "Enviar e receber", "Somente enviar");

                    try
                    {

                        // The alert returns true for "Enviar e receber" and false for "Somente
                        // enviar".
                        if (enviarEReceberDados)
                            await System.Threading.Tasks.Task.Run(() => ViewModel.ExecuteSincronizarCommand());
                        else
                            await System.Threading.Tasks.Task.Run(() => ViewModel.ExecuteSincronizarSomenteEnviarCommand());
                    }
                    catch (AppException ex)
                    {
                        // An AppException's message is shown as-is, while any other exception gets
                        // a generic retry message.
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
                        // Runs after both success and failure, so the flag is always reset and the
                        // list reloaded.
                        IsBusy = false;
                        ViewModel.ExecuteLoadItemsCommand();
                    }
                }));
        }
    }
}

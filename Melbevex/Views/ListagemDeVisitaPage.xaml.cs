/*
 * Shows a list of visits on a Xamarin.Forms page whose view model is created in the constructor
 * and reached through a cast of BindingContext. Items reload each time the page appears.
 * Pull-to-refresh asks whether to send and receive or only send, runs the chosen sync off the UI
 * thread, shows an alert on failure and then reloads the list. Tapping an item, or the add and
 * filter toolbar items, pushes other pages.
 */
using Melbevex.CrossCutting.Exeptions;
using Melbevex.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListagemDeVisitaPage : ContentPage
    {
        public ListagemDeVisitaPage()
        {
            InitializeComponent();

            BindingContext = new ListagemDeVisitaViewModel();

            Title = ViewModel.Title;

            VisitasListView.RefreshCommand = new Command(() => { Syncronizar(); });
        }

        ListagemDeVisitaViewModel ViewModel
        {
            // The as cast yields null if BindingContext is ever set to another type, and every
            // member below would then throw.
            get { return BindingContext as ListagemDeVisitaViewModel; }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so returning from a pushed page refreshes the list.
            ViewModel.LoadItemsCommand.Execute(null);
        }

        async void AddItem_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SelecionarPrescritor(true));
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as VisitaViewModel;

            if (item == null)
                return;

            await Navigation.PushAsync(new NovaVisitaPage(item));

            // Clearing the selection lets the same row be tapped again, since SelectedItemChanged
            // fires only when the selection changes.
            VisitasListView.SelectedItem = null;
        }

        void Syncronizar()
        {
            Task.Run(() =>
            {
                // DisplayAlert and the IsBusy check must run on the main thread, so the background
                // task hands the work straight back to it.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    // A refresh started while a sync is running is ignored.
                    if (IsBusy)
                        return;

                    IsBusy = true;

                    // True for "Enviar e receber", false for "Somente enviar".
                    var enviarEReceberDados = await DisplayAlert("Atenção!", "Deseja enviar e receber os dados? isso pode ser um pouco demorado.", "Enviar e receber", "Somente enviar");

                    try
                    {
                        if (enviarEReceberDados)
                        {
                            await Task.Run(() => { ViewModel.ExecuteSincronizarCommand(); });

                            // The finally block still runs on this return, so both paths reset
                            // IsBusy and reload.
                            return;
                        }

                        await Task.Run(() => { ViewModel.ExecuteSincronizarSomenteEnviarCommand(); });
                    }
                    catch (AppException ex)
                    {
                        // Messages from AppException are shown as they are; any other exception
                        // gets the generic text below.
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        {
                            DisplayAlert("Sincronização", ex.Message, "OK");
                        });
                    }
                    catch (Exception)
                    {
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        {
                            DisplayAlert("Sincronização", "Ocorreu um erro ao sincronizar os dados, tente novamente", "OK");
                        });
                    }
                    finally
                    {
                        IsBusy = false;

                        ViewModel.ExecuteLoadItemsCommand();
                    }

                });
            });
        }

        async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FiltroVisitaPage(ViewModel.FiltroViewModel));
        }
    }
}

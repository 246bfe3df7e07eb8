/*
 * Loads the latest sales of one prescriber for the logged-in user into a bindable collection.
 * LoadItemsCommand runs ExecuteLoadItemsCommand on a worker thread. That method checks IsBusy,
 * clears Vendas on the UI thread and asks the sale service for the user and Prescritor.Id. It maps
 * the DTOs to VendaViewModel and adds each one through the UI thread. A failure shows an alert,
 * and IsBusy is reset in every case.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using AutoMapper;
using Melbevex.Applications.Services.Vendas;
using Melbevex.ViewModels.Visita;
using Xamarin.Forms;
using Melbevex.Util;
using Melbevex.Applications.Services.Vendas.Dtos;
using System.Collections.Generic;


namespace Melbevex.ViewModels
{
    public class UltimasVendasViewModel : BaseViewModel
    {
        /// <summary>
        /// The prescriber passed in is read only when a load runs. It must be non-null by then.
        /// </summary>
        public UltimasVendasViewModel(PrescritorViewModel prescritor)
        {
            Vendas = new ObservableCollection<VendaViewModel>();
            Prescritor = prescritor;
            // The load runs on a worker thread; ExecuteLoadItemsCommand shows its own errors.
            LoadItemsCommand = new Command(() => Task.Run(() =>
            {
                try
                {
                    ExecuteLoadItemsCommand();
                }
                catch (Exception)
                {
                }
            }));
        }

        public Command LoadItemsCommand { get; set; }

        public PrescritorViewModel Prescritor { get; set; }

        public ObservableCollection<VendaViewModel> Vendas { get; set; }

        /// <summary>
        /// Returns at once while IsBusy is set, so overlapping loads do not add duplicate rows.
        /// </summary>
        private void ExecuteLoadItemsCommand()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                // Cleared first; if the query fails, the list stays empty. The bound list is
                // changed on the UI thread.
                Device.BeginInvokeOnMainThread(() => Vendas.Clear());

                using (var servicesVendas = new VendaServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
                {
                    // The query is filtered by both the logged-in user's id and the prescriber's
                    // id.
                    var vendas = Mapper.Map<List<VendaDto>, List<VendaViewModel>>(servicesVendas.GetUltimasVendasDoPrescritor(DadosDoUsuarioLogado.UsuarioDto.Id, Prescritor.Id));

                    foreach (var venda in vendas)
                    {
                        // Adds are queued one by one on the UI thread, after the clear queued
                        // above.
                        Device.BeginInvokeOnMainThread(() => Vendas.Add(venda));
                    }
                }

                return;
            }
            catch (Exception ex)
            {
                // Shows a long alert on the UI thread; finally resets IsBusy either way.
                Device.BeginInvokeOnMainThread(() => DependencyService.Get<IMessage>().LongAlert("Ocorreu um erro ao carregar as vendas, tente novamente."));
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}

/*
 * Loads the latest observations that the logged-in user recorded for one prescriber and shows them
 * in a bindable collection. LoadItemsCommand runs ExecuteLoadItemsCommand on a worker thread. That
 * method checks IsBusy, clears the list on the UI thread and queries the visit service for the
 * user and Prescritor.Id. It then maps the DTOs and adds each item through the UI thread, and
 * shows an alert on failure.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using AutoMapper;
using Melbevex.Applications.Services.Visitas;
using Melbevex.ViewModels.Visita;
using Xamarin.Forms;
using Melbevex.Util;
using Melbevex.Applications.Services.Visitas.Dtos;
using System.Collections.Generic;

namespace Melbevex.ViewModels
{
    public class UltimasObservacoesViewModel : BaseViewModel
    {
        /// <summary>
        /// Prescritor is read only when a load runs, so it must be non-null by then or the load
        /// ends in the error alert.
        /// </summary>
        public UltimasObservacoesViewModel(PrescritorViewModel prescritor)
        {
            Observacoes = new ObservableCollection<ObservacaoViewModel>();
            Prescritor = prescritor;
            // Anything that escapes ExecuteLoadItemsCommand is swallowed here, because that method
            // already reports its own errors.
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

        public string NomeDoPrescritor { get; set; }

        public ObservableCollection<ObservacaoViewModel> Observacoes { get; set; }

        public PrescritorViewModel Prescritor { get; set; }

        /// <summary>
        /// Returns at once while a load is in progress, so repeated taps start no second query.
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
                // Clearing before the fetch means a failed fetch shows an empty list. The bound
                // list is changed on the UI thread.
                Device.BeginInvokeOnMainThread(() => Observacoes.Clear());

                using (var visitaServices = new VisitaServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
                {
                    var observacoes = Mapper.Map<List<UltimasObservacoesDto>, List<ObservacaoViewModel>>(visitaServices.GetUltimasObservacoesDoPrescritor(DadosDoUsuarioLogado.UsuarioDto.Id, Prescritor.Id));

                    foreach (var observacao in observacoes)
                    {
                        // Each item is queued to the UI thread separately after the clear, in the
                        // order the service returned them.
                        Device.BeginInvokeOnMainThread(() => Observacoes.Add(observacao));
                    }
                }

                return;
            }
            catch (Exception ex)
            {
                // Shows a long alert on the UI thread; finally resets IsBusy either way.
                Device.BeginInvokeOnMainThread(() => DependencyService.Get<IMessage>().LongAlert("Ocorreu um erro ao carregar os comentários, tente novamente."));
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}

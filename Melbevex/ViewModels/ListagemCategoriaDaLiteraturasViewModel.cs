/*
 * Loads the latest observations that the logged-in user made about one prescritor into a bound
 * collection. The command runs the load on a worker thread: it opens visit services over the
 * shared connection and maps the returned DTOs to view models with AutoMapper. The clear and each
 * add are posted to the UI thread, which applies them in the order queued, so the clear lands
 * first. IsBusy blocks a second load while one runs and is reset in finally; any failure shows a
 * toast instead of propagating.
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
    public class ListagemCategoriaDaLiteraturasViewModel : BaseViewModel
    {
        public ListagemCategoriaDaLiteraturasViewModel(PrescritorViewModel prescritor)
        {
            Observacoes = new ObservableCollection<ObservacaoViewModel>();
            Prescritor = prescritor;
            // Loading runs off the UI thread; Observacoes is changed on the UI thread.
            LoadItemsCommand = new Command(() => Task.Run(() => ExecuteLoadItemsCommand()));
        }

        public Command LoadItemsCommand { get; set; }

        public string NomeDoPrescritor { get; set; }
        public ObservableCollection<ObservacaoViewModel> Observacoes { get; set; }

        public PrescritorViewModel Prescritor { get; set; }

        private void ExecuteLoadItemsCommand()
        {
            // A call made while a load is running returns at once; it is not queued to run
            // afterwards.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                Device.BeginInvokeOnMainThread(() => Observacoes.Clear());
               

                // The using block disposes the services when the read is done, which closes the
                // connection they were given.
                using (var visitaServices = new VisitaServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
                {
                    var observacoes = Mapper.Map<List<UltimasObservacoesDto>, List<ObservacaoViewModel>>(visitaServices.GetUltimasObservacoesDoPrescritor(DadosDoUsuarioLogado.UsuarioDto.Id, Prescritor.Id));

                    foreach (var observacao in observacoes)
                    {
                        // Each item is posted separately, so the list fills one element at a time
                        // behind the clear queued above.
                        Device.BeginInvokeOnMainThread(() => Observacoes.Add(observacao));
                    }
                  
                }

                return;
            }
            catch (Exception ex)
            {
                Device.BeginInvokeOnMainThread(() => DependencyService.Get<IMessage>().LongAlert("Ocorreu um erro ao carregar os comentários, tente novamente."));
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}

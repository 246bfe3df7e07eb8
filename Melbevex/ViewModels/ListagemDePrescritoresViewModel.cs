/*
 * Backs a paged, filterable list of the logged-in user's prescritores, each shown with the date of
 * its last visit. A reload counts the matches, fetches page 0, fills in the last-visit dates and
 * then posts the page to the bound infinite-scroll collection; scrolling repeats the fetch and
 * date step for later pages while fewer items are shown than the total. Filters published by the
 * prescritor filter page replace the current one for the next load. All database work, dates
 * included, runs off the UI thread.
 */
using Melbevex.Applications.Services.Prescritores;
using Melbevex.Util;
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Extended;

namespace Melbevex.ViewModels
{
    public class ListagemDePrescritoresViewModel : BaseViewModel
    {
        public ListagemDePrescritoresViewModel()
        {
            Prescritores = new InfiniteScrollCollection<PrescritorViewModel>();
            LoadItemsCommand = new Command(() => Task.Run(ExecuteLoadItemsCommand));

            Prescritores = new InfiniteScrollCollection<PrescritorViewModel>
            {
                OnLoadMore = async () =>
                {
                    IsBusy = true;
                    // With a page size of 15 and 45 items shown, page is 3, the fourth page.
                    int page = Prescritores.Count / PageSize;

                    return await Task.Run(() =>
                    {
                        using (var services = new PrescritorServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
                        {
                            var lista = Mapper.Map<List<Applications.Services.Prescritores.Dtos.PrescritorDto>, List<PrescritorViewModel>>(services.GetListaPaginada(DadosDoUsuarioLogado.UsuarioDto.Id,Mapper.Map<FiltroPrescritorViewModel, Applications.Services.Prescritores.Dtos.FiltroPrescritorDto>(FiltroViewModel), page, PageSize));
                            // Dates are filled in before the list is returned, so scrolled pages
                            // reach the collection already complete.
                            AdicionarDataUltimaVisita(lista);
                            IsBusy = false;
                            return lista;
                        }
                    });

                },
                OnCanLoadMore = () => Prescritores.Count < TotalDeItens,
            };

            FiltroViewModel = new FiltroPrescritorViewModel();

            EscutarEventos();
        }
        public FiltroPrescritorViewModel FiltroViewModel { get; set; }
        public Command LoadItemsCommand { get; set; }
        public InfiniteScrollCollection<PrescritorViewModel> Prescritores { get; set; }

        void EscutarEventos()
        {
            MessagingCenter.Subscribe<Views.FiltroPrescritorPage, FiltroPrescritorViewModel>(this, "FiltroPrescritor", (sender, arg) =>
            {
                FiltroViewModel = arg;
            });
        }

        internal void ExecuteLoadItemsCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                // The bound list is changed on the UI thread.
                Device.BeginInvokeOnMainThread(() => Prescritores.Clear());
                using (var services = new PrescritorServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
                {
                    // The total is counted with the same mapped filter used for the page below, so
                    // the load-more check compares against matching data.
                    TotalDeItens = services.CountPrescritores(DadosDoUsuarioLogado.UsuarioDto.Id, Mapper.Map<FiltroPrescritorViewModel, Applications.Services.Prescritores.Dtos.FiltroPrescritorDto>(FiltroViewModel));
                    var listaDto = services.GetListaPaginada(DadosDoUsuarioLogado.UsuarioDto.Id,Mapper.Map<FiltroPrescritorViewModel, Applications.Services.Prescritores.Dtos.FiltroPrescritorDto>(FiltroViewModel), 0, PageSize);
                    var viewModels = Mapper.Map<List<Applications.Services.Prescritores.Dtos.PrescritorDto>, List<PrescritorViewModel>>(listaDto);
                    // Dates are added on this worker thread before the list is posted, so the UI
                    // never shows these items without them.
                    AdicionarDataUltimaVisita(viewModels);
                    Device.BeginInvokeOnMainThread(() => Prescritores.AddRange(viewModels));
                }
            }
            catch (Exception ex)
            {
                Device.BeginInvokeOnMainThread(() => DependencyService.Get<IMessage>().LongAlert("Ocorreu um erro ao carregar os prescritores, tente novamente."));
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Sets DataUltimaVisita on each view model with one query per item, all through a single
        /// visit-services instance. A null or empty list returns before any services are opened, so
        /// an empty page costs no connection.
        /// </summary>
        void AdicionarDataUltimaVisita(List<PrescritorViewModel> viewModels)
        {
            if (viewModels is null || viewModels.Count <= 0)
                return;

            using (var services = new Applications.Services.Visitas.VisitaServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
            {
                foreach (var item in viewModels)
                {
                    item.DataUltimaVisita = services.GetDataUltimaVisitaPrescritor(item.Id);
                }
            }
        }

    }
}

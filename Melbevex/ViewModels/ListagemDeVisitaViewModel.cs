/*
 * Loads the logged-in user's visits, filtered by FiltroViewModel, into a collection that grows as
 * the user scrolls. ExecuteLoadItemsCommand restarts the list: it fetches page 0 and the total
 * count under the same filter. After that, OnLoadMore fetches later pages until the collection
 * holds TotalDeItens items. Another page can swap the filter through a MessagingCenter message.
 * IsBusy is shared by both load paths.
 */
using System;
using System.Threading.Tasks;
using AutoMapper;
using Melbevex.Applications.Services.Visitas;
using Xamarin.Forms;
using System.Linq;
using Xamarin.Forms.Extended;
using Melbevex.Util;
using Melbevex.Views;
using Melbevex.Applications.Services.Visitas.Dtos;
using System.Collections.Generic;

namespace Melbevex.ViewModels
{
    public class ListagemDeVisitaViewModel : BaseViewModel
    {
        public ListagemDeVisitaViewModel()
        {
            Title = "Visitas";
            Visitas = new InfiniteScrollCollection<VisitaViewModel>();
            LoadItemsCommand = new Command(() => Task.Run(() => ExecuteLoadItemsCommand()));
            Visitas = new InfiniteScrollCollection<VisitaViewModel>
            {
                OnLoadMore = async () =>
                {
                    IsBusy = true;
                    // The page index is the loaded count divided by PageSize in integer division.
                    // For example, if PageSize were 10 and 20 items were loaded, page 2 would be
                    // requested next.
                    var page = Visitas.Count / PageSize;

                    return await Task.Run(() =>
                    {
                        using (var visitaServices = new VisitaServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
                        {
                            // Later pages are returned as mapped and are not sorted by visit date,
                            // unlike the first page.
                            var visitas =
                                Mapper.Map<List<VisitaDto>, List<VisitaViewModel>>(visitaServices.GetAllWithChildrens(DadosDoUsuarioLogado.UsuarioDto.Id, Mapper.Map<FiltroVisitaViewModel, VisitaFiltroDto>(FiltroViewModel), page, PageSize));
                            IsBusy = false;
                            return visitas;
                        }
                    });
                },
                OnCanLoadMore = () => Visitas.Count < TotalDeItens
            };


            
            FiltroViewModel = new FiltroVisitaViewModel();

            EscutarEventos();
        }

        public FiltroVisitaViewModel FiltroViewModel { get; set; }

        public Command LoadItemsCommand { get; set; }

        public InfiniteScrollCollection<VisitaViewModel> Visitas { get; set; }

        private void EscutarEventos()
        {
            // A published filter replaces FiltroViewModel, but nothing reloads here; the new
            // filter applies from the next load.
            MessagingCenter.Subscribe<FiltroVisitaPage, FiltroVisitaViewModel>(this, "FiltroVisita", (sender, arg) =>
            {
                FiltroViewModel = arg;
            });
        }

        /// <summary>
        /// Returns at once if a load is running. Otherwise it clears Visitas, fetches the first
        /// PageSize visits and sets TotalDeItens. It then adds the page sorted by DataDaVisita on
        /// the UI thread.
        /// </summary>
        internal void ExecuteLoadItemsCommand()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            try
            {
                // The bound list is changed on the UI thread.
                Device.BeginInvokeOnMainThread(() => Visitas.Clear());

                using (var visitaServices = new VisitaServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
                {
                    var visitas =
                        visitaServices.GetAllWithChildrens(DadosDoUsuarioLogado.UsuarioDto.Id, Mapper.Map<FiltroVisitaViewModel, VisitaFiltroDto>(FiltroViewModel), 0, PageSize).ToList();

                    // TotalDeItens drives OnCanLoadMore, so it has to be recounted with the same
                    // filter as the page it goes with.
                    TotalDeItens = visitaServices.CountVisitas(DadosDoUsuarioLogado.UsuarioDto.Id, Mapper.Map<FiltroVisitaViewModel, VisitaFiltroDto>(FiltroViewModel));

                    var visitasViewModel = Mapper.Map<List<VisitaDto>, List<VisitaViewModel>>(visitas);

                    Device.BeginInvokeOnMainThread(() => Visitas.AddRange(visitasViewModel.OrderBy(o=> o.DataDaVisita)));
                    
                }

                return;
            }
            catch (Exception ex)
            {
                // Any failure becomes a long alert on the UI thread, and finally resets IsBusy
                // either way.
                Device.BeginInvokeOnMainThread(() => DependencyService.Get<IMessage>().LongAlert("Ocorreu um erro ao carregar as visitas, tente novamente."));
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}

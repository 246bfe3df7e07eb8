/*
 * Backs a paged, filterable list of the logged-in user's Agendamentos held in an infinite-scroll
 * collection. A full reload fetches page 0 and the total count under the current filter; scrolling
 * then asks for further pages while fewer items are shown than that total. The filter page
 * publishes a replacement filter that is used from the next load on. Database work runs off the UI
 * thread, and every change to the bound collection is posted to it.
 */
using Melbevex.Applications.Services.Agendamentos;
using Melbevex.Applications.Services.Agendamentos.Dtos;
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
    public class ListagemDeAgendamentoViewModel : BaseViewModel
    {
        public ListagemDeAgendamentoViewModel()
        {
            Title = "Agendamentos";
            Agendamentos = new InfiniteScrollCollection<ViewModels.Agendamento.AgendamentoViewModel>();
            LoadItemsCommand = new Command(() => Task.Run(ExecuteLoadItemsCommand));

            Agendamentos = new InfiniteScrollCollection<ViewModels.Agendamento.AgendamentoViewModel>
            {
                OnLoadMore = async () =>
                  {
                      IsBusy = true;
                      // The page index comes from the items already loaded: with a page size of 20
                      // and 40 items shown, page is 2, the third page.
                      int page = Agendamentos.Count / PageSize;

                      return await Task.Run(() =>
                      {
                          using (var services = new AgendamentoServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
                          {
                              var lista = Mapper.Map<List<AgendamentoDto>, List<ViewModels.Agendamento.AgendamentoViewModel>>
                              (
                                  services
                                  .GetAllWithChildrens
                                  (
                                      DadosDoUsuarioLogado.UsuarioDto.Id,
                                      Mapper.Map<FiltroAgendamentoViewModel, FiltroAgendamentoDto>(FiltroViewModel),
                                      page,
                                      PageSize
                                  )
                              );
                              // Clears the flag set above once the page has been read and mapped.
                              IsBusy = false;
                              return lista;
                          }
                      });

                  },
                OnCanLoadMore = () => Agendamentos.Count < TotalDeItens,
            };

            // The filter is created before subscribing, so a load started before any message
            // arrives still has a filter to map.
            FiltroViewModel = new FiltroAgendamentoViewModel();
            EscutarEventos();
        }

        public FiltroAgendamentoViewModel FiltroViewModel { get; set; }
        public Command LoadItemsCommand { get; set; }
        public InfiniteScrollCollection<ViewModels.Agendamento.AgendamentoViewModel> Agendamentos { get; set; }


        void EscutarEventos()
        {
            // The subscription matches on the sender type and the message name; the received
            // object replaces the whole filter rather than copying its fields.
            MessagingCenter.Subscribe<Views.FiltroAgendamentoPage, FiltroAgendamentoViewModel>(this, "FiltroAgendamento", (sender, arg) =>
            {
                FiltroViewModel = arg;
            });
        }

        internal void ExecuteLoadItemsCommand()
        {
            try
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                // Clearing first means the count restarts at zero, so later load-more pages start
                // again from page 1. The bound list is changed on the UI thread.
                Device.BeginInvokeOnMainThread(() => Agendamentos.Clear());

                using (var services = new AgendamentoServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
                {
                    // Page 0 with the page size gives the first page; the count below maps the
                    // same filter, so the load-more check compares against the matching total.
                    var lista = services.GetAllWithChildrens(DadosDoUsuarioLogado.UsuarioDto.Id, Mapper.Map<FiltroAgendamentoViewModel, FiltroAgendamentoDto>(FiltroViewModel), 0, PageSize);
                    TotalDeItens = services.CountAgendamentos(DadosDoUsuarioLogado.UsuarioDto.Id, Mapper.Map<FiltroAgendamentoViewModel, FiltroAgendamentoDto>(FiltroViewModel));
                    var viewModels = Mapper.Map<List<AgendamentoDto>, List<ViewModels.Agendamento.AgendamentoViewModel>>(lista);
                    // Only this first page is sorted by date before it is added; pages loaded by
                    // scrolling are appended in the order the service returns them.
                    Device.BeginInvokeOnMainThread(() => Agendamentos.AddRange(viewModels.OrderBy(o => o.DataDoAgendamento)));
                }
            }
            catch (Exception ex)
            {
                Device.BeginInvokeOnMainThread(() => DependencyService.Get<IMessage>().LongAlert("Ocorreu um erro ao carregar os agendamentos, tente novamente."));
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}

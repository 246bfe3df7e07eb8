/*
 * Backs a paged list of the logged-in user's literaturas, filtered by a FiltroLiteraturaViewModel
 * taken from the caller or created empty. A reload counts the matches, fetches page 0 and adds it
 * to the infinite-scroll collection on the UI thread; scrolling loads further pages while fewer
 * items are shown than the counted total. A filter published by the filter page replaces the
 * current one for the next load.
 */
using Melbevex.Applications.Services.Literaturas;
using Melbevex.Applications.Services.Literaturas.Dtos;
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
	public class ListagemDeLiteraturaViewModel : BaseViewModel
	{
		public ListagemDeLiteraturaViewModel(FiltroLiteraturaViewModel filtroViewModel)
		{
			Title = "Literaturas";
			Literaturas = new InfiniteScrollCollection<ViewModels.Literatura.LiteraturaViewModel>();
			LoadItemsCommand = new Command(() => Task.Run(ExecuteLoadItemsCommand));

			Literaturas = new InfiniteScrollCollection<ViewModels.Literatura.LiteraturaViewModel>
			{
				OnLoadMore = async () =>
				  {
					  IsBusy = true;
					  // With a page size of 10 and 30 items shown, page is 3, so the request
					  // continues right after the items already loaded.
					  int page = Literaturas.Count / PageSize;

					  return await Task.Run(() =>
					  {
						  using (var services = new LiteraturaServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
						  {
							  var lista = Mapper.Map<List<LiteraturaDto>, List<ViewModels.Literatura.LiteraturaViewModel>>(services.GetAllPaginado(DadosDoUsuarioLogado.UsuarioDto.Id,Mapper.Map<FiltroLiteraturaViewModel, FiltroLiteraturaDto>(FiltroViewModel), page, PageSize));
							  IsBusy = false;
							  return lista;
						  }
					  });

				  },
				OnCanLoadMore = () => Literaturas.Count < TotalDeItens,
			};

			// A null argument gives an empty filter, so mapping the filter to its DTO always has
			// an object to read.
			FiltroViewModel = filtroViewModel is null?new FiltroLiteraturaViewModel():filtroViewModel;
			EscutarEventos();
		}
		public FiltroLiteraturaViewModel FiltroViewModel { get; set; }
		public InfiniteScrollCollection<ViewModels.Literatura.LiteraturaViewModel> Literaturas { get; set; }
		public Command LoadItemsCommand { get; set; }

		public void ExecuteLoadItemsCommand()
		{
			if (IsBusy)
				return;

			IsBusy = true;
			try
			{
				// The bound list is changed on the UI thread.
				Device.BeginInvokeOnMainThread(() => Literaturas.Clear());

				using (var services = new LiteraturaServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
				{
					// The count is taken under the same mapped filter as the page below, so the
					// load-more check uses the total for that filter.
					TotalDeItens = services.CountLiteraturas(DadosDoUsuarioLogado.UsuarioDto.Id, Mapper.Map<FiltroLiteraturaViewModel, FiltroLiteraturaDto>(FiltroViewModel));
					var viewModels = Mapper.Map<List<LiteraturaDto>, List<ViewModels.Literatura.LiteraturaViewModel>>(services.GetAllPaginado(DadosDoUsuarioLogado.UsuarioDto.Id,Mapper.Map<FiltroLiteraturaViewModel, FiltroLiteraturaDto>(FiltroViewModel), 0, PageSize));
					Device.BeginInvokeOnMainThread(() => Literaturas.AddRange(viewModels));
				}
			}
			catch (Exception ex)
			{
				// The alert includes the exception message, unlike the other lists, which show a
				// fixed text.
				Device.BeginInvokeOnMainThread(() => DependencyService.Get<IMessage>().LongAlert($"Ocorreu um erro ao carregar as literaturas. {ex.Message}"));
			}
			finally
			{
				IsBusy = false;
			}
		}
		void EscutarEventos()
		{
			// The received filter replaces the current one but does not reload; the next reload or
			// scroll uses it.
			MessagingCenter.Subscribe<Views.FiltroLiteraturaPage, FiltroLiteraturaViewModel>(this, "FiltroLiteratura", (sender, arg) =>
			{
				FiltroViewModel = arg;
			});
		}


	}
}

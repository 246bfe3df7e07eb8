/*
 * Lists the literature categories available to the logged-in user. LoadItemsCommand runs
 * ExecuteLoadItemsCommand on a worker thread. That method checks IsBusy, clears the collection on
 * the UI thread and queries the category service by user id. It adds each returned DTO through the
 * UI thread, and on failure it shows an alert.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using AutoMapper;
using Melbevex.Applications.Services.Literaturas.Dtos;
using Melbevex.Applications.Services.Visitas;
using Melbevex.Util;
using Xamarin.Forms;
using Melbevex.Applications.Services.CategoriasDasLiteraturas;

namespace Melbevex.ViewModels.Visita
{
    public class CategoriaLiteraturaPageViewModel : BaseViewModel
    {
        public CategoriaLiteraturaPageViewModel()
        {
            Categorias = new ObservableCollection<CategoriaDaLiteraturaDto>();
            // Loading happens in the background; ExecuteLoadItemsCommand shows its own errors.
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

        /// <summary>
        /// Returns without doing anything while a load is in progress. IsBusy is reset in finally,
        /// so a failed load does not block later ones.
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
                // Cleared before the query, so on failure the screen shows no categories. The
                // bound list is changed on the UI thread.
                Device.BeginInvokeOnMainThread(() => Categorias.Clear());


                using (var categoriaServices = new CategoriaDaLiteraturaServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
                {
                    // The service DTOs are bound as they are; no mapping to a view model happens
                    // here.
                    var categorias = categoriaServices.GetCategoriaDasLiteraturasDoUsuario(DadosDoUsuarioLogado.UsuarioDto.Id);

                    foreach (var categoria in categorias)
                    {
                        // Each category is queued to the UI thread after the clear, keeping the
                        // service's order.
                        Device.BeginInvokeOnMainThread(() => Categorias.Add(categoria));
                    }
                }

                return;
            }
            catch (Exception ex)
            {
                // The alert has to run on the UI thread because this method runs on a worker
                // thread.
                Device.BeginInvokeOnMainThread(() => DependencyService.Get<IMessage>().LongAlert("Ocorreu um erro ao carregar as categorias, tente novamente."));
            }
            finally
            {
                IsBusy = false;
            }
        }

        public ObservableCollection<CategoriaDaLiteraturaDto> Categorias { get; set; }

        public Command LoadItemsCommand { get; set; }
    }
}

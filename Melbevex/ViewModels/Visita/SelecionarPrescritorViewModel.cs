/*
 * Searches the logged-in user's prescribers by name and lists the results to choose from.
 * LoadItemsCommand and Pesquisar both run ExecuteLoadItemsCommand on a worker thread. That method
 * copies the current PrescritorSearchBar text into a name filter and clears the list on the UI
 * thread. It then queries the prescriber service, maps the DTOs and adds each result through the
 * UI thread. IsBusy makes a search started during another one return at once, even if the search
 * text has changed since.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using AutoMapper;
using Melbevex.Applications.Services.Prescritores;
using Melbevex.Applications.Services.Prescritores.Dtos;
using Melbevex.ViewModels.Prescritores;
using Melbevex.Util;
using Xamarin.Forms;

namespace Melbevex.ViewModels.Visita
{
    public class SelecionarPrescritorViewModel : BaseViewModel
    {
        private string _prescritorSearchBar;
        public SelecionarPrescritorViewModel()
        {
            // The search text starts empty, so the first load sends an empty name filter.
            PrescritorSearchBar = String.Empty;
            Prescritores = new ObservableCollection<PrescritorViewModel>();
            // Exceptions are not caught on this path, but ExecuteLoadItemsCommand catches and
            // reports its own.
            LoadItemsCommand = new Command(() => Task.Run(ExecuteLoadItemsCommand));
        }

        private ICommand _pesquisar;

        /// <summary>
        /// Created once and cached. The search text comes from PrescritorSearchBar, not from the
        /// command parameter; ExecuteLoadItemsCommand shows its own errors.
        /// </summary>
        public ICommand Pesquisar =>
            _pesquisar ?? (_pesquisar = new Command<string>(text => Task.Run(() =>
            {
                try
                {
                    ExecuteLoadItemsCommand();
                   
                }
                catch (Exception)
                {
                }
            })));

        public Command LoadItemsCommand { get; set; }

        public ObservableCollection<PrescritorViewModel> Prescritores { get; set; }

        public string PrescritorSearchBar
        {
            get => _prescritorSearchBar;
            set
            {
                _prescritorSearchBar = value;
                OnPropertyChanged(nameof(PrescritorSearchBar));
            }
        }

        /// <summary>
        /// Public, so a page can also call it directly. It runs on whatever thread calls it, and
        /// only the collection changes are sent to the UI thread.
        /// </summary>
        public void ExecuteLoadItemsCommand()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {

                // Prescritores has a public setter, so it is recreated here if it was set to null,
                // before the clear.
                if (Prescritores == null)
                {
                    Prescritores = new ObservableCollection<PrescritorViewModel>();
                }
                // The bound list is changed on the UI thread.
                Device.BeginInvokeOnMainThread(() => Prescritores.Clear());

                using (var servicePrescritor = new PrescritorServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
                {
                    // Only the name is filtered; it holds the text read at this moment, not while
                    // typing.
                    var filtro = new FiltroPrescritorDto
                    {
                        Nome = PrescritorSearchBar
                    };

                    var prescritores =
                        Mapper.Map<System.Collections.Generic.List<PrescritorDto>, System.Collections.Generic.List<PrescritorViewModel>>(servicePrescritor.GetAll(DadosDoUsuarioLogado.UsuarioDto.Id, filtro));

                    foreach (var item in prescritores)
                    {
                        // Results are queued to the UI thread one by one after the clear, in
                        // service order.
                        Device.BeginInvokeOnMainThread(() => Prescritores.Add(item));
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                // Shows a long alert on the UI thread; finally resets IsBusy either way.
                Device.BeginInvokeOnMainThread(() => DependencyService.Get<IMessage>().LongAlert("Ocorreu um erro ao carregar os prescritores, tente novamente."));
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}

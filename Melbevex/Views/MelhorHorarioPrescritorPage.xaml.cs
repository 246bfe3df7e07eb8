/*
 * Drives a step-4 form page that edits a prescriber's best hours, with a morning and an afternoon
 * entry per day, bound to a shared PrescritorViewModel. Pressing return in each entry moves focus
 * to the next one, from SegundaHorarioDaManha through SextaHorarioDaTarde. Proximo passes the same
 * view model to the address page. Saving maps the view model to a PrescritorDto and either edits
 * or adds it, depending on whether the view model already has an Id, then shows a toast and
 * returns to the root page.
 */
using Melbevex.Applications.Services.Prescritores;
using Melbevex.Applications.Services.Prescritores.Dtos;
using Melbevex.CrossCutting.Exeptions;
using Melbevex.Util;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MelhorHorarioPrescritorPage : ContentPage
    {
        public MelhorHorarioPrescritorPage(ViewModels.PrescritorViewModel viewModel)
        {
            // The object must exist before BindingContext is set so bindings to its members have a
            // target; an existing value, such as one loaded for editing, is kept.
            viewModel.MelhoresHorarios = viewModel.MelhoresHorarios ?? new ViewModels.Prescritores.HorarioPrescritorViewModel();

            InitializeComponent();

            Title = "Passo 4";

            BindingContext = viewModel;
            // The Completed handlers are wired after InitializeComponent because the named entries
            // are created there.
            IncializarTabulacao();
        }

        /// <summary>
        /// An empty Guid marks a new prescriber, and Save_Clicked uses this to choose between
        /// Incluir and Editar.
        /// </summary>
        public bool Edicao => ViewModel.Id != Guid.Empty;

        public ViewModels.PrescritorViewModel ViewModel => (ViewModels.PrescritorViewModel)BindingContext;

        private void Editar(PrescritorServices prescritorServices)
        {
            // Keeps the mapped Id and DataDeCadastro, and only stamps Sync and the local
            // alteration time.
            var dto = AutoMapper.Mapper.Map<ViewModels.PrescritorViewModel, PrescritorDto>(ViewModel);
            dto.Sync = true;

            dto.DataDeAlteracao = DateTime.Now;

            prescritorServices.Edit(dto);
        }

        private void IncializarTabulacao()
        {
            SegundaHorarioDaManha.Completed += SegundaHorarioDaManha_Completed;
            SegundaHorarioDaTarde.Completed += SegundaHorarioDaTarde_Completed;

            TercaHorarioDaManha.Completed += TercaHorarioDaManha_Completed;
            TercaHorarioDaTarde.Completed += TercaHorarioDaTarde_Completed;

            QuartaHorarioDaManha.Completed += QuartaHorarioDaManha_Completed;
            QuartaHorarioDaTarde.Completed += QuartaHorarioDaTarde_Completed;

            QuintaHorarioDaManha.Completed += QuintaHorarioDaManha_Completed;
            QuintaHorarioDaTarde.Completed += QuintaHorarioDaTarde_Completed;

            // SextaHorarioDaTarde gets no handler, so the focus chain stops there.
            SextaHorarioDaManha.Completed += SextaHorarioDaManha_Completed;
        }

        private void Incluir(PrescritorServices prescritorServices)
        {
            var dto = AutoMapper.Mapper.Map<ViewModels.PrescritorViewModel, PrescritorDto>(ViewModel);
            dto.DataDeCadastro = DateTime.Now;
            dto.Ativo = dto.Sync = true;
            // The new Id is set only on the DTO, and ViewModel.Id stays empty.
            dto.Id = Guid.NewGuid();

            prescritorServices.Add(dto);
        }

        private async void Proximo_Clicked(object sender, EventArgs e)
        {
            // Passing the same instance lets later steps read and extend what was entered here.
            await Navigation.PushAsync(new EnderecoDoPrescritorPage(ViewModel));
        }

        private void QuartaHorarioDaManha_Completed(object sender, EventArgs e)
        {
            QuartaHorarioDaTarde.Focus();
        }

        private void QuartaHorarioDaTarde_Completed(object sender, EventArgs e)
        {
            QuintaHorarioDaManha.Focus();
        }

        private void QuintaHorarioDaManha_Completed(object sender, EventArgs e)
        {
            QuintaHorarioDaTarde.Focus();
        }

        private void QuintaHorarioDaTarde_Completed(object sender, EventArgs e)
        {
            SextaHorarioDaManha.Focus();
        }

        private async void Save_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The service and its connection live only for this save and are disposed after
                // navigation completes.
                using (var prescritorServices = new PrescritorServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
                {
                    var mensagem = string.Empty;
                    if (Edicao)
                    {
                        Editar(prescritorServices);
                        mensagem = "Edição concluída.";
                    }
                    else
                    {
                        Incluir(prescritorServices);
                        mensagem = "Prescritor incluído.";
                    }
                    DependencyService.Get<IMessage>().LongAlert(mensagem);

                    await Navigation.PopToRootAsync();
                }
            }
            catch (AppException ex)
            {
                // AppException messages are shown to the user, and any other failure, including
                // one from the toast or navigation, gets a generic message, so no exception
                // escapes this async void handler.
                await DisplayAlert("Validação", ex?.Message ?? "Ocorreu um erro ao processar dos dados.", "Ok");
            }
            catch (Exception)
            {
                await DisplayAlert("Erro", "Ocorreu um problema ao salvar o prescritor.", "Ok");
            }
        }

        private void SegundaHorarioDaManha_Completed(object sender, EventArgs e)
        {
            SegundaHorarioDaTarde.Focus();
        }

        private void SegundaHorarioDaTarde_Completed(object sender, EventArgs e)
        {
            TercaHorarioDaManha.Focus();
        }

        private void SextaHorarioDaManha_Completed(object sender, EventArgs e)
        {
            SextaHorarioDaTarde.Focus();
        }

        private void TercaHorarioDaManha_Completed(object sender, EventArgs e)
        {
            TercaHorarioDaTarde.Focus();
        }

        private void TercaHorarioDaTarde_Completed(object sender, EventArgs e)
        {
            QuartaHorarioDaManha.Focus();
        }
    }
}

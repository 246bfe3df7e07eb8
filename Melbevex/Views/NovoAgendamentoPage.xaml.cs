/*
 * A Xamarin.Forms page that either creates a new appointment or reschedules an existing one,
 * depending on which constructor built it. The first constructor binds a supplied view model. The
 * second copies the existing appointment's date, id and prescriber into a fresh view model and
 * sets the reschedule flag. On save, the form is checked, a service is opened on the logged-in
 * user's connection, and Incluir or Reagendar runs before the page returns to the root and shows a
 * toast. Failures appear as alerts.
 */
using System;
using Melbevex.Applications.Services.Agendamentos;
using Melbevex.Applications.Services.Prescritores.Dtos;
using Melbevex.ViewModels.Agendamento;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbevex.Util;
using Melbevex.CrossCutting.Exeptions;
using AutoMapper;
using Melbevex.Applications.Services.Agendamentos.Dtos;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NovoAgendamentoPage : ContentPage
    {

        public AgendamentoViewModel Agendamento { get; set; }

        /// <summary>
        /// Casts BindingContext on every access, so it throws InvalidCastException if the context
        /// holds another type.
        /// </summary>
        public NovoAgendamentoViewModel ViewModel => (NovoAgendamentoViewModel)this.BindingContext;

        private bool ItemSelected { get; set; }
        /// <summary>
        /// Set only by the reschedule constructor; Save_Clicked uses it to choose Reagendar over
        /// Incluir.
        /// </summary>
        private bool Reagendamento { get; set; }

        public NovoAgendamentoPage(NovoAgendamentoViewModel novoAgendamentoViewModel)
        {
            InitializeComponent();
            this.Title = "Novo Agendamento";
            this.BindingContext = novoAgendamentoViewModel;
        }

        public NovoAgendamentoPage(AgendamentoViewModel agendamento)
        {
            InitializeComponent();
            this.Title = "Reagendar";
            // Kept so that Reagendar edits this same object and keeps the fields not copied into
            // the view model.
            this.Agendamento = agendamento;
            this.Reagendamento = true;
            this.BindingContext = new NovoAgendamentoViewModel()
            {
                DataDoAgendamento = agendamento.DataDoAgendamento,
                Id = agendamento.Id,
                PrescritorId = agendamento.PrescritorId,
                Prescritor = agendamento.Prescritor
            };
        }

        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopToRootAsync();
        }

        private void Incluir(AgendamentoServices agendamentoServices)
        {
            // Replaces Agendamento with a new record that has a new Guid and the logged-in user's
            // ids; only the prescriber and date come from the form.
            this.Agendamento = new AgendamentoViewModel()
            {
                ContaId = DadosDoUsuarioLogado.UsuarioDto.ContaId,
                DataDeCadastro = DateTime.Now,
                DataDoAgendamento = ViewModel.DataDoAgendamento,
                Id = Guid.NewGuid(),
                PrescritorId = ViewModel.PrescritorId,
                Sync = true,
                UsuarioId = DadosDoUsuarioLogado.UsuarioDto.Id,
                UsuarioDeCadastroId = DadosDoUsuarioLogado.UsuarioDto.Id
            };

            agendamentoServices.Add(Mapper.Map<AgendamentoViewModel, AgendamentoDto>(this.Agendamento));
        }

        private void Reagendar(AgendamentoServices agendamentoServices)
        {
            // Changes the existing object in place. Only the prescriber and date change; the other
            // fields keep their original values.
            this.Agendamento.PrescritorId = ViewModel.PrescritorId;
            this.Agendamento.DataDoAgendamento = ViewModel.DataDoAgendamento;
            this.Agendamento.Sync = true;
            agendamentoServices.Edit(Mapper.Map<AgendamentoViewModel, AgendamentoDto>(Agendamento));
        }

        private async void Save_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!this.ValidarForm())
                {
                    // Turns a failed check into AppException, so the first catch shows the
                    // prescriber message.
                    throw new AppException();
                }

                // The service is disposed after navigation and the toast. If Add or Edit throws,
                // navigation is skipped and the generic error alert appears.
                using (AgendamentoServices agendamentoServices = new AgendamentoServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
                {
                    var mensagemSucesso = string.Empty;

                    if (this.Reagendamento)
                    {
                        this.Reagendar(agendamentoServices);
                        mensagemSucesso = "Reagendamento concluído";
                        await Navigation.PopToRootAsync();

                    }
                    else
                    {
                        this.Incluir(agendamentoServices);
                        mensagemSucesso = "Agendamento incluído";
                        await Navigation.PopToRootAsync();
                    }

                    DependencyService.Get<IMessage>().LongAlert(mensagemSucesso);

                }
            }
            catch (AppException)
            {
                await DisplayAlert("Validação", "É necessário selecionar um Prescritor.", "Ok");
            }
            catch (Exception)
            {
                await DisplayAlert("Erro", "Ocorreu um problema ao salvar o agendamento.", "Ok");
            }

        }

        private bool ValidarForm()
        {
            // Guid.Empty means that no prescriber has been chosen.
            return this.ViewModel.PrescritorId != Guid.Empty;
        }
    }
}

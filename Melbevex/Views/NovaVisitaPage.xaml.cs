/*
 * Drives a Xamarin.Forms page that records a visit to a prescriber, creating a new one or editing
 * an existing one depending on whether the passed VisitaViewModel has a non-empty Id. The
 * constructor keeps that record and builds a NovaVisitaViewModel as the BindingContext on the main
 * thread, filled with observation types read from the local database. The form binds to that
 * model, while the passed record keeps identity, audit fields and coordinates. Saving validates
 * the form, then on a background task opens visit and scheduling services on the logged-in user's
 * connection and calls Editar or Incluir. Those methods copy form values into DTOs, and Incluir
 * can also schedule a next visit and link a previous schedule to the new visit.
 */
using Melbevex.Applications.Services.Agendamentos;
using Melbevex.Applications.Services.Agendamentos.Dtos;
using Melbevex.Applications.Services.Prescritores;
using Melbevex.Applications.Services.Prescritores.Dtos;
using Melbevex.Applications.Services.TipoDeObservacoes;
using Melbevex.Applications.Services.TipoDeObservacoes.Dto;
using Melbevex.Applications.Services.Visitas;
using Melbevex.Applications.Services.Visitas.Dtos;
using Melbevex.CrossCutting.Exeptions;
using Melbevex.Services;
using Melbevex.Util;
using Melbevex.ViewModels;
using Melbevex.ViewModels.Visita;
using Melbevex.Validators;
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NovaVisitaPage : ContentPage
    {
        /// <summary>
        /// Edit mode comes only from the record's Id. A record with a stored Id opens for editing,
        /// and Guid.Empty opens a new visit.
        /// </summary>
        public bool Edicao => VisitaViewModel.Id != Guid.Empty;
        private bool ItemSelected { get; set; }

        /// <summary>
        /// This cast gives the form model only after Inicializar's main-thread callback has
        /// assigned BindingContext. Before that the property does not hold the form model.
        /// </summary>
        private NovaVisitaViewModel NovaVisitaViewModel => (NovaVisitaViewModel)BindingContext;
        /// <summary>
        /// Holds the record passed in. Editar and Incluir read identity and coordinates from it,
        /// and CapturarLocalizacao writes coordinates into it.
        /// </summary>
        private VisitaViewModel VisitaViewModel { get; set; }

        /// <summary>
        /// Inicializa a tela de visita.
        /// Por padrão, insere apenas no banco local.
        /// </summary>
        public NovaVisitaPage(VisitaViewModel viewModel)
        {
            InitializeComponent();

            VisitaViewModel = viewModel;

            // Inicializar returns before BindingContext is set, because its work is posted to the
            // main thread.
            Inicializar();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, including returns from pushed pages. Capture is skipped
            // once both coordinates are present.
            CapturarLocalizacao();
        }

        /// <summary>
        /// Inicializa os dados da tela.
        /// </summary>
        private void Inicializar()
        {
            // The body is posted straight back to the main thread because it sets Title,
            // BindingContext and control visibility. ListarTiposDeObservacoes therefore also
            // queries the database on the main thread.
            Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        if (Edicao)
                        {
                            Title = "Editar visita";
                            BindingContext = new NovaVisitaViewModel()
                            {
                                TiposDeObservacoes = ListarTiposDeObservacoes(),
                                Prescritor = VisitaViewModel.Prescritor,
                                DataDaVisita = VisitaViewModel.DataDaVisita,
                                Observacoes = VisitaViewModel.Observacoes,
                                TipoDeObservacaoId = VisitaViewModel.TipoDeObservacaoId,
                                Latitude = VisitaViewModel.Latitude,
                                Longitude = VisitaViewModel.Longitude
                            };

                            // Scheduling controls and inclusion buttons are hidden in edit mode,
                            // since only Incluir creates schedules.
                            AgendarProximaVisita.IsVisible = false;
                            BotoesDeInclusao.IsVisible = false;

                            return;
                        }

                        Title = "Nova visita";
                        // For a new visit, only the prescriber and the type list are set, and the
                        // other fields keep the model's defaults.
                        BindingContext = new NovaVisitaViewModel()
                        {
                            Prescritor = VisitaViewModel.Prescritor,
                            TiposDeObservacoes = ListarTiposDeObservacoes()
                        };
                    }
                    catch (Exception ex)
                    {
                        // This is already on the main thread, so the alert is queued to run after
                        // the current callback finishes.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert("Erro Visita", $"Problema ao abrir tela de visita. {ex.Message}", "OK");
                        });
                    }
                });
            });
        }

        /// <summary>
        /// Edita uma visita no banco local.
        /// </summary>
        /// <param name="visitaServices"></param>
        private void Editar(VisitaServices visitaServices)
        {
            // Form values are copied into the in-memory record as well as into the DTO below, so
            // the caller's object reflects the edit.
            VisitaViewModel.Observacoes = NovaVisitaViewModel.Observacoes;
            VisitaViewModel.Sync = true;
            VisitaViewModel.TipoDeObservacaoId = NovaVisitaViewModel.SelectedTipoDeObservacao.Id;

            VisitaViewModel.DataDaVisita = NovaVisitaViewModel.DataDaVisita;
            VisitaViewModel.Observacoes = NovaVisitaViewModel.Observacoes;

            // DataDeCadastro is kept from the original record; only DataDeAlteracao takes the
            // edit time.
            var visitaDto = new VisitaDto
            {
                ContaId = VisitaViewModel.ContaId,
                DataDaVisita = NovaVisitaViewModel.DataDaVisita,
                DataDeCadastro = VisitaViewModel.DataDeCadastro,
                Id = VisitaViewModel.Id,
                Observacoes = NovaVisitaViewModel.Observacoes,
                PrescritorId = NovaVisitaViewModel.Prescritor.Id,
                Sync = true,
                TipoDeObservacaoId = NovaVisitaViewModel.SelectedTipoDeObservacao.Id,
                UsuarioId = VisitaViewModel.UsuarioId,
                UsuarioDeCadastroId = VisitaViewModel.UsuarioDeCadastroId,
                DataDeAlteracao = DateTime.Now,
                Latitude = VisitaViewModel.Latitude,
                Longitude = VisitaViewModel.Longitude
            };

            // The coordinates are the stored ones, or ones CapturarLocalizacao filled in when
            // either was null.
            visitaServices.Edit(visitaDto);
        }
        /// <summary>
        /// Adiciona a visita no banco local e agenda a próxima visita.
        /// </summary>
        /// <param name="visitaServices"></param>
        /// <param name="agendamentoServices"></param>
        private void Incluir(VisitaServices visitaServices, AgendamentoServices agendamentoServices)
        {
            // Starts a background capture without awaiting it. The DTO below reads whatever
            // coordinates VisitaViewModel holds at this moment.
            CapturarLocalizacao();

            // A new Id is generated, and the account and user fields come from the logged-in user,
            // not from the passed record.
            var visitaDto = new VisitaDto
            {
                ContaId = DadosDoUsuarioLogado.UsuarioDto.ContaId,
                DataDaVisita = NovaVisitaViewModel.DataDaVisita,
                DataDeCadastro = DateTime.Now,
                Id = Guid.NewGuid(),
                Observacoes = NovaVisitaViewModel.Observacoes,
                PrescritorId = NovaVisitaViewModel.Prescritor.Id,
                Sync = true,
                TipoDeObservacaoId = NovaVisitaViewModel.SelectedTipoDeObservacao.Id,
                UsuarioId = DadosDoUsuarioLogado.UsuarioDto.Id,
                UsuarioDeCadastroId = DadosDoUsuarioLogado.UsuarioDto.Id,
                Latitude = VisitaViewModel?.Latitude,
                Longitude = VisitaViewModel?.Longitude
            };

            // The visit is stored before the previous schedule is pointed at its Id below.
            visitaServices.Add(visitaDto);

            //Agendar visita
            if (DpProximaVisita.IsVisible)
            {
                // Whether a schedule is created depends on the date picker's visibility, which
                // Switch_Toggled controls. Its date comes from DataDaProximaVisita.
                var proximaVisita = new AgendamentoDto
                {
                    ContaId = DadosDoUsuarioLogado.UsuarioDto.ContaId,
                    DataDeCadastro = DateTime.Now,
                    DataDoAgendamento = NovaVisitaViewModel.DataDaProximaVisita,
                    Id = Guid.NewGuid(),
                    PrescritorId = NovaVisitaViewModel.Prescritor.Id,
                    Sync = true,
                    UsuarioId = DadosDoUsuarioLogado.UsuarioDto.Id,
                    UsuarioDeCadastroId = DadosDoUsuarioLogado.UsuarioDto.Id,
                };

                agendamentoServices.Add(proximaVisita);
            }

            //Atualiza o agendamento da visita anterior.
            if (VisitaViewModel.AgendamentoId.HasValue)
            {
                // When the page was opened with a schedule, that schedule is loaded, linked to the
                // new visit through VisitaId, flagged with Sync and saved.
                var agendamento = agendamentoServices.GetById(VisitaViewModel.AgendamentoId.Value);
                agendamento.VisitaId = visitaDto.Id;
                agendamento.Sync = true;
                agendamentoServices.Edit(agendamento);
            }
        }

        /// <summary>
        /// Lista os prescritores do vendedor.
        /// </summary>
        /// <returns></returns>
        private List<PrescritorViewModel> ListarPrescritores()
        {
            // Passes a null filter together with the user Id. The DTO list is mapped with the
            // static AutoMapper Mapper before the service is disposed.
            using (var prescritorServices = new PrescritorServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
            {
                FiltroPrescritorDto filtro = null;
                var prescritoresDto = prescritorServices.GetAll(DadosDoUsuarioLogado.UsuarioDto.Id, filtro);
                return Mapper.Map<List<PrescritorDto>, List<PrescritorViewModel>>(prescritoresDto);
            }
        }

        /// <summary>
        /// Lista os tipos de observações disponíveis para o usuário.
        /// </summary>
        /// <returns></returns>
        private List<TipoDeObservacaoViewModel> ListarTiposDeObservacoes()
        {
            // Types are filtered by the logged-in user's Id and account Id. The service is
            // disposed once the mapped list is built.
            using (var tipoDeObservacaoServices = new TipoDeObservacaoServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
            {
                var tiposDeObservacoesDto = tipoDeObservacaoServices.GetAll(DadosDoUsuarioLogado.UsuarioDto.Id, DadosDoUsuarioLogado.UsuarioDto.ContaId);
                return Mapper.Map<List<TipoDeObservacaoDto>, List<TipoDeObservacaoViewModel>>(tiposDeObservacoesDto);
            }
        }

        /// <summary>
        /// Avança para a tela de categorias de literaturas.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Literaturas_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CategoriaLiteraturaPage());
        }

        /// <summary>
        /// Realiza a validação e chama os métodos de inclusão ou edição.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Save_Clicked(object sender, EventArgs e)
        {
            // The whole save runs off the UI thread, and every UI update is posted back with
            // BeginInvokeOnMainThread. The await completes when the background work ends, not when
            // the posted callbacks run.
            await Task.Run(() =>
            {
                try
                {
                    // Throws AppException before any service is opened, so an invalid form writes
                    // nothing.
                    ValidarForm();
                    var mensagemSucesso = string.Empty;

                    // Each service opens its own connection from DadosDoUsuarioLogado.Conexao.
                    // Both are disposed when this block ends, after the UI posts are queued.
                    using (var visitaServices = new VisitaServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
                    using (var agendamentoServices = new AgendamentoServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
                    {
                        if (Edicao)
                        {
                            Editar(visitaServices);
                            mensagemSucesso = "Visita editada com sucesso.";
                        }
                        else
                        {
                            Incluir(visitaServices, agendamentoServices);
                            mensagemSucesso = "Visita concluída.";
                        }

                        // Shows a toast through the platform IMessage implementation resolved by
                        // DependencyService.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            DependencyService.Get<IMessage>().LongAlert(mensagemSucesso);
                        });

                        // Queued after the toast, so the message is requested before the page
                        // stack is popped back to the root.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await Navigation.PopToRootAsync();
        });
                    }
                }
                catch (AppException ex)
                {
                    // Shows the validator's joined messages.
                    Device.BeginInvokeOnMainThread(async () => await DisplayAlert("Erro de validação", ex.Message, "Ok"));
                }
                catch (Exception)
                {
                    // Every other failure, including ones inside Editar or Incluir, shows a
                    // generic message and drops the details. Writes completed before the failure
                    // are not undone here.
                    Device.BeginInvokeOnMainThread(async () => await DisplayAlert("Erro", "Ocorreu um erro inesperado no aplicativo. Por favor tente novamente.", "Ok"));
                }
            });
        }

        /// <summary>
        /// Switch para definir se deseja agendar a próxima visita.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            // The picker and label track the switch. Because Incluir checks the picker's
            // visibility, this switch decides whether a schedule is saved.
            if (e.Value)
            {
                DpProximaVisita.IsVisible = true;
                LblProximaVisita.IsVisible = true;
            }
            else
            {
                DpProximaVisita.IsVisible = false;
                LblProximaVisita.IsVisible = false;
            }
        }

        /// <summary>
        /// Avança para a tela dos últimos comentários.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void UltimosComentarios_Clicked(object sender, EventArgs e)
        {
            // Uses the prescriber from the passed record, not from the form model.
            await Navigation.PushAsync(new UltimosComentariosPage(VisitaViewModel.Prescritor));
        }

        /// <summary>
        /// Realiza a validação do formulário.
        /// </summary>
        private void ValidarForm()
        {
            // The validator checks the bound form model and returns a list of messages, which is
            // empty when the form is valid.
            var erros = new VisitaValidator(NovaVisitaViewModel).Validar();
            if (erros.Count > 0)
            {
                // For errors "A" and "B" the message is "A\n\r - B". The first entry gets no
                // prefix.
                throw new AppException(string.Join("\n\r - ", erros));
            }
        }

        /// <summary>
        /// Avança para a tela de vendas do cliente.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void VendasDoCliente_Clicked(object sender, EventArgs e)
        {
            // Like UltimosComentarios_Clicked, this passes the record's prescriber to the next
            // page.
            await Navigation.PushAsync(new UltimasVendasPage(VisitaViewModel.Prescritor));
        }

        /// <summary>
        /// Captura a localização do vendedor no momento em que a tela é aberta.
        /// </summary>
        private void CapturarLocalizacao()
        {
            // Runs without being awaited. The check and the position request happen in the
            // background, and the writes are posted to the main thread.
            Task.Run(async () =>
            {
                // When both coordinates are set, stored ones are kept. When either is null, both
                // are replaced.
                if (VisitaViewModel.Latitude == null || VisitaViewModel.Longitude == null)
                {
                    var geolocalizacaoService = new GeoLocalizacaoViewServices();
                    var localizacaoAtual = await geolocalizacaoService.GetCurrentPosition();

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // If no position comes back, both values stay null, and the next
                        // appearance tries again.
                        VisitaViewModel.Latitude = localizacaoAtual?.Latitude;
                        VisitaViewModel.Longitude = localizacaoAtual?.Longitude;
                    });
                }
            });
        }
    }
}

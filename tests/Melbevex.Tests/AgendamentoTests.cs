/*
 * Tests the appointments list and forms in two ways: by driving a simulated phone session with
 * text commands, reading back the screen text, toasts and the page's view model, and by calling
 * AgendamentoServices on a bare TestDb. The helpers store rows through the service and count open
 * rows straight from the table, so the UI checks are measured against the database. Together they
 * fix the default window (today to the end of day 7), paging by 20, filters, Sync on save, and the
 * error toast.
 */
using System;
using System.Linq;
using AutoMapper;
using Melbevex.Applications.Services.Agendamentos;
using Melbevex.Applications.Services.Agendamentos.Dtos;
using Melbevex.Domain.Entities.Agendamentos;
using Melbevex.Domain.Entities.Prescritores;
using Melbevex.Util;
using Melbevex.ViewModels;
using Melbevex.ViewModels.Agendamento;
using Melbevex.Views;
using Xunit;

namespace Melbevex.Tests
{
    public class AgendamentoTests
    {
        /// <summary>
        /// Gives today plus the given number of days as dd/MM/yyyy, the text the "data" commands
        /// type into a date field; Dia(2) is two days from now.
        /// </summary>
        static string Dia(int dias) => DateTime.Today.AddDays(dias).ToString("dd/MM/yyyy");

        /// <summary>
        /// Stores one appointment through AgendamentoServices.Add with a fresh id and the test
        /// account, disposing the service first, and returns the id so a test can find the row or
        /// compare order.
        /// </summary>
        static Guid Agendar(TestDb db, Guid usuarioId, Guid prescritorId, DateTime data, Guid? visitaId = null, bool sync = false)
        {
            var id = Guid.NewGuid();
            using (var services = new AgendamentoServices(db.Connect()))
                services.Add(new AgendamentoDto { Id = id, ContaId = TestDb.ContaId, UsuarioId = usuarioId, PrescritorId = prescritorId, DataDoAgendamento = data, VisitaId = visitaId, Sync = sync, DataDeCadastro = DateTime.Now });
            return id;
        }

        /// <summary>
        /// Counts, for every user, the rows with no visit whose date runs from today 00:00 up to
        /// but not including day 8 00:00; this is the size the list must reach once fully scrolled.
        /// </summary>
        static int AbertosNaJanela(PhoneSession s)
        {
            using (var conexao = s.Db.Connect())
                return conexao.Table<Agendamento>().ToList().Count(a => a.VisitaId == null && a.DataDoAgendamento >= DateTime.Today && a.DataDoAgendamento < DateTime.Today.AddDays(8));
        }

        /// <summary>
        /// Leaving for Visitas and coming back reloads the list; after 15 more rows on day 7 at
        /// 08:00 the reload holds one page of 20, and one scroll must bring the rest with no id
        /// repeated.
        /// </summary>
        [Fact]
        public void ListaOsAgendamentosAbertosDeHojeASeteDiasEPaginaAoRolar()
        {
            using (var s = new PhoneSession())
            {
                var tela = s.Entrar();
                var lista = s.Pagina<ListagemDeAgendamentosPage>().ViewModel.Agendamentos;
                Assert.Equal(AbertosNaJanela(s), lista.Count);
                Assert.All(lista, a => Assert.Contains(a.Prescritor.Nome, tela));

                for (int i = 0; i < 15; i++)
                    Agendar(s.Db, DadosDoUsuarioLogado.UsuarioDto.Id, lista[0].PrescritorId, DateTime.Today.AddDays(7).AddHours(8));
                s.Run("menu Visitas", "menu Agendamentos");
                Assert.Equal(20, lista.Count);
                s.Run("rolar");
                Assert.Equal(AbertosNaJanela(s), lista.Count);
                Assert.Equal(lista.Count, lista.Select(a => a.Id).Distinct().Count());
            }
        }

        /// <summary>
        /// Typing "dra." must match names that begin with "Dra.", so the name filter ignores case.
        /// A row past day 8 shows the chosen dates replace the default window, and the bound of
        /// today+31 admits any time on day 30. Clearing the filters must give back the default
        /// count.
        /// </summary>
        [Fact]
        public void FiltroPorDatasEPrescritorELimparVoltaAJanelaPadrao()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar();
                var padrao = s.Pagina<ListagemDeAgendamentosPage>().ViewModel.Agendamentos.Count;
                s.Run("tocar icons8_Filter_96px", "digitar Prescritor dra.", $"data Data Inicial {Dia(1)}", $"data Data Final {Dia(30)}", "tocar icons8_Checkmark_96px");
                var lista = s.Pagina<ListagemDeAgendamentosPage>().ViewModel.Agendamentos;
                Assert.Contains(lista, a => a.DataDoAgendamento > DateTime.Today.AddDays(8));
                Assert.All(lista, a =>
                {
                    Assert.StartsWith("Dra.", a.Prescritor.Nome);
                    Assert.InRange(a.DataDoAgendamento, DateTime.Today.AddDays(1), DateTime.Today.AddDays(31));
                });

                s.Run("tocar icons8_Filter_96px", "tocar Limpar filtros", "tocar icons8_Checkmark_96px");
                Assert.Equal(padrao, s.Pagina<ListagemDeAgendamentosPage>().ViewModel.Agendamentos.Count);
            }
        }

        /// <summary>
        /// The prescriber list must still hold 45 rows after a refresh, with no refresh indicator
        /// left. The saved row carries Sync true so it is sent on the next sync. A new form saved
        /// with no prescriber must stop at an alert.
        /// </summary>
        [Fact]
        public void NovoAgendamentoEscolheOPrescritorESalvaParaEnviar()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar();
                var tela = s.Run("tocar BotaoDeAcao");
                Assert.Contains("lista ListaPrescritor (45 itens)", tela);
                tela = s.Run("atualizar");
                Assert.Contains("lista ListaPrescritor (45 itens)", tela);
                Assert.DoesNotContain("atualizando", tela);

                s.Run("linha Dra. Beatriz Campos", $"data Data da visita {Dia(2)}", "tocar icons8_Save_96px");
                Assert.Contains("[toast] Agendamento incluído", s.Phone.Messages);
                var novo = Assert.Single(s.Pagina<ListagemDeAgendamentosPage>().ViewModel.Agendamentos, a => a.Prescritor.Nome == "Dra. Beatriz Campos");
                Assert.Equal(DateTime.Today.AddDays(2), novo.DataDoAgendamento.Date);
                Assert.True(novo.Sync);

                var pagina = new NovoAgendamentoPage(new NovoAgendamentoViewModel());
                s.Phone.Loop.Run(() => s.Pagina<ListagemDeAgendamentosPage>().Navigation.PushAsync(pagina));
                s.Run("tocar icons8_Save_96px");
                Assert.Equal("É necessário selecionar um Prescritor.", s.Alerta);
            }
        }

        /// <summary>
        /// Moving the first row to day 6 must change its date after the reload and mark it with
        /// Sync true to be sent again.
        /// </summary>
        [Fact]
        public void ReagendarMudaADataNaLista()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar();
                var primeiro = s.Pagina<ListagemDeAgendamentosPage>().ViewModel.Agendamentos[0];
                s.Run("linha 1", "tocar Reagendar visita", $"data Data da visita {Dia(6)}", "tocar icons8_Save_96px");
                Assert.Contains("[toast] Reagendamento concluído", s.Phone.Messages);
                var lido = s.Pagina<ListagemDeAgendamentosPage>().ViewModel.Agendamentos.Single(a => a.Id == primeiro.Id);
                Assert.Equal(DateTime.Today.AddDays(6), lido.DataDoAgendamento.Date);
                Assert.True(lido.Sync);
            }
        }

        /// <summary>
        /// A visit made from an appointment must write the new visit's id onto it and drop it from
        /// the open list; the visit is checked to carry the same prescriber. Clearing Sync, as a
        /// finished sync does, must not bring it back after a reload and a full scroll.
        /// </summary>
        [Fact]
        public void VisitaFeitaDoAgendamentoGuardaOIdETiraDaListaAbertaAteDepoisDeEnviado()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar();
                var lista = s.Pagina<ListagemDeAgendamentosPage>().ViewModel.Agendamentos;
                var agendamento = lista[0];
                var tela = s.Run("linha 1", "tocar Visitar");
                Assert.Contains(agendamento.Prescritor.Nome, tela);
                s.Run("escolher PickerObservacoes Visita de rotina", "digitar Observações Tudo certo.", "tocar Salvar visita");
                Assert.Contains("[toast] Visita concluída.", s.Phone.Messages);
                Assert.DoesNotContain(lista, a => a.Id == agendamento.Id);

                using (var conexao = s.Db.Connect())
                {
                    var guardado = conexao.Find<Agendamento>(agendamento.Id);
                    var visita = conexao.Find<Domain.Entities.Visitas.Visita>(guardado.VisitaId);
                    Assert.Equal(agendamento.PrescritorId, visita.PrescritorId);
                    conexao.Execute("update Agendamento set Sync = 0");   // as the sync leaves it
                }
                s.Run("menu Visitas", "menu Agendamentos", "rolar");
                Assert.Equal(AbertosNaJanela(s), lista.Count);
                Assert.DoesNotContain(lista, a => a.Id == agendamento.Id);
            }
        }

        /// <summary>
        /// Of six rows, only today 00:01 and day 7 23:00 are in the default window. Yesterday
        /// 23:59, day 8 00:01, another user's row and a visited row stay out, and the two come back
        /// in date order. The second filter starts at day 7 23:30 and ends at day 7 00:00, yet it
        /// finds Bruno's 23:00 row searched as "BRUNO". So only the dates of the bounds count, the
        /// end date covers its whole day, and names match without case.
        /// </summary>
        [Fact]
        public void JanelaPadraoVaiDoInicioDeHojeAoFimDoSetimoDiaEFiltraPorNome()
        {
            var db = new TestDb();
            var usuarioId = Guid.NewGuid();
            var ana = new Prescritor { Id = Guid.NewGuid(), Nome = "Dra. Ana", UsuarioId = usuarioId };
            var bruno = new Prescritor { Id = Guid.NewGuid(), Nome = "Dr. Bruno", UsuarioId = usuarioId };
            using (var conexao = db.Connect())
                conexao.InsertAll(new[] { ana, bruno });
            var dentro = new[]
            {
                Agendar(db, usuarioId, ana.Id, DateTime.Today.AddMinutes(1)),
                Agendar(db, usuarioId, bruno.Id, DateTime.Today.AddDays(7).AddHours(23)),
            };
            Agendar(db, usuarioId, ana.Id, DateTime.Today.AddMinutes(-1));
            Agendar(db, usuarioId, ana.Id, DateTime.Today.AddDays(8).AddMinutes(1));
            Agendar(db, Guid.NewGuid(), ana.Id, DateTime.Today.AddHours(12));
            Agendar(db, usuarioId, ana.Id, DateTime.Today.AddHours(12), visitaId: Guid.NewGuid());

            // Turns each filter view model into the FiltroAgendamentoDto the service takes,
            // through AutoMapper's static Mapper.
            FiltroAgendamentoDto Filtro(FiltroAgendamentoViewModel vm) => Mapper.Map<FiltroAgendamentoViewModel, FiltroAgendamentoDto>(vm);
            using (var services = new AgendamentoServices(db.Connect()))
            {
                var padrao = new FiltroAgendamentoViewModel();
                Assert.Equal(dentro, services.GetAllWithChildrens(usuarioId, Filtro(padrao), 0, 20).Select(a => a.Id));
                Assert.Equal(2, services.CountAgendamentos(usuarioId, Filtro(padrao)));

                var filtro = new FiltroAgendamentoViewModel { Prescritor = "BRUNO", DataInicial = DateTime.Today.AddDays(7).AddHours(23.5), DataFinal = DateTime.Today.AddDays(7) };
                Assert.Equal("Dr. Bruno", services.GetAllWithChildrens(usuarioId, Filtro(filtro), 0, 20).Single().Prescritor.Nome);
                Assert.Equal(1, services.CountAgendamentos(usuarioId, Filtro(filtro)));
            }
        }

        /// <summary>
        /// Twenty-five open rows, six hours apart from today 00:00 to day 6 00:00, are stored
        /// newest first. Pages 0 and 1 of 20, joined, must give all 25 sorted by date: 20 and then
        /// 5. The visited rows at 01:00 and 02:00 must be in neither page nor the count, whether
        /// Sync is false or true.
        /// </summary>
        [Fact]
        public void PaginasSaoCortadasDaListaOrdenadaEAContagemDeixaForaOsVisitados()
        {
            var db = new TestDb();
            var usuarioId = Guid.NewGuid();
            var prescritor = new Prescritor { Id = Guid.NewGuid(), Nome = "Dra. Ana", UsuarioId = usuarioId };
            using (var conexao = db.Connect())
                conexao.Insert(prescritor);
            for (int i = 24; i >= 0; i--)
                Agendar(db, usuarioId, prescritor.Id, DateTime.Today.AddHours(i * 6));
            Agendar(db, usuarioId, prescritor.Id, DateTime.Today.AddHours(1), visitaId: Guid.NewGuid(), sync: false);
            Agendar(db, usuarioId, prescritor.Id, DateTime.Today.AddHours(2), visitaId: Guid.NewGuid(), sync: true);

            var filtro = new FiltroAgendamentoDto { DataInicial = DateTime.Today, DataFinal = DateTime.Today.AddDays(7) };
            using (var services = new AgendamentoServices(db.Connect()))
            {
                // The page argument counts pages, not rows: page 1 with size 20 starts at the 21st
                // row.
                var datas = services.GetAllWithChildrens(usuarioId, filtro, 0, 20).Concat(services.GetAllWithChildrens(usuarioId, filtro, 1, 20)).Select(a => a.DataDoAgendamento).ToList();
                Assert.Equal(Enumerable.Range(0, 25).Select(i => DateTime.Today.AddHours(i * 6)), datas);
                Assert.Equal(25, services.CountAgendamentos(usuarioId, filtro));
            }
        }

        /// <summary>
        /// An exclusive transaction on a second connection locks the database while the page
        /// reloads; the list must end up empty with an error toast, and the rollback frees the
        /// database before the session is disposed.
        /// </summary>
        [Fact]
        public void FalhaDoBancoAoCarregarAListaAvisaOUsuario()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar();
                using (var travado = s.Db.Connect())
                {
                    travado.Execute("begin exclusive");
                    s.Run("menu Visitas", "menu Agendamentos");   // the reload fails: the database is locked
                    travado.Execute("rollback");
                }
                Assert.Empty(s.Pagina<ListagemDeAgendamentosPage>().ViewModel.Agendamentos);
                Assert.Contains("[toast] Ocorreu um erro ao carregar os agendamentos, tente novamente.", s.Phone.Messages);
            }
        }
    }
}

/*
 * Tests the visit screens and services: the list and its paging, the filter, new and edited visits
 * with validation, position and next-visit scheduling, the history pages, and the "last ten"
 * queries. Most tests run scripted commands in a PhoneSession on the seeded data. They then check
 * the view model bound to the page or the rows in the local database. The validator and last-ten
 * tests build their inputs directly. Dates are taken relative to today, so the seed data and the
 * assertions line up on any day.
 */
using System;
using System.Linq;
using Melbevex.Applications.Services.Vendas;
using Melbevex.Applications.Services.Visitas;
using Melbevex.Applications.Services.Visitas.Dtos;
using Melbevex.Domain.Entities.Agendamentos;
using Melbevex.Domain.Entities.Prescritores;
using Melbevex.Domain.Entities.TipoDeObservacoes;
using Melbevex.Domain.Entities.Vendas;
using Melbevex.Domain.Entities.Visitas;
using Melbevex.Validators;
using Melbevex.ViewModels;
using Melbevex.ViewModels.Visita;
using Melbevex.Views;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xunit;

namespace Melbevex.Tests
{
    public class VisitaTests
    {
        /// <summary>
        /// Formats a date as the screens show it; Dia(-20) is twenty days ago.
        /// </summary>
        static string Dia(int dias) => DateTime.Today.AddDays(dias).ToString("dd/MM/yyyy");

        /// <summary>
        /// Single throws when no row or several rows match, so each call also asserts that the
        /// match is unique.
        /// </summary>
        static Visita Guardada(PhoneSession s, Func<Visita, bool> onde)
        {
            using (var conexao = s.Db.Connect())
                return conexao.Table<Visita>().ToList().Single(onde);
        }

        /// <summary>
        /// Returns the collection bound to the list page. The paging test shows that a reference
        /// kept from this collection sees later reloads.
        /// </summary>
        static System.Collections.Generic.IList<VisitaViewModel> Visitas(PhoneSession s) =>
            ((ListagemDeVisitaViewModel)s.Pagina<ListagemDeVisitaPage>().BindingContext).Visitas;

        /// <summary>
        /// Opens a new visit from the action button, picks the prescriber row by its text and fills
        /// the type and observation.
        /// </summary>
        static string[] NovaVisita(string prescritor, string tipo, string observacao) =>
            new[] { "menu Visitas", "tocar BotaoDeAcao", $"linha {prescritor}", $"escolher PickerObservacoes {tipo}", $"digitar Observações {observacao}" };

        [Fact]
        public void ListaAsVisitasDaJanelaComPrescritorETipoEPaginaAoRolar()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar();
                var tela = s.Run("menu Visitas");
                var lista = Visitas(s);
                Assert.NotEmpty(lista);
                Assert.All(lista, v =>
                {
                    Assert.Contains(v.Prescritor.Nome, tela);
                    Assert.False(string.IsNullOrEmpty(v.TipoDeObservacao.Descricao));
                    // By default the list shows only visits dated from today up to eight days
                    // ahead.
                    Assert.InRange(v.DataDaVisita, DateTime.Today, DateTime.Today.AddDays(8));
                });

                // Copies the user, prescriber and type of a listed visit. The 20 new visits, all
                // dated tomorrow, then fall inside the same list.
                var modelo = Guardada(s, v => v.Id == lista[0].Id);
                using (var services = new VisitaServices(s.Db.Connect()))
                    for (int i = 0; i < 20; i++)
                        services.Add(new VisitaDto { Id = Guid.NewGuid(), UsuarioId = modelo.UsuarioId, PrescritorId = modelo.PrescritorId, TipoDeObservacaoId = modelo.TipoDeObservacaoId, DataDaVisita = DateTime.Today.AddDays(1), Observacoes = "x" });
                var total = lista.Count + 20;
                // Leaving and reopening the list reloads it. The first page holds 20 rows, and
                // scrolling brings every row in with no duplicates.
                s.Run("menu Agendamentos", "menu Visitas");
                Assert.Equal(20, lista.Count);
                s.Run("rolar");
                Assert.Equal(total, lista.Select(v => v.Id).Distinct().Count());
            }
        }

        [Fact]
        public void TiposDeObservacaoQueNaoCarregamMostramOAlertaAoAbrirAVisita()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar();
                s.Run("menu Visitas");
                using (var conexao = s.Db.Connect())
                {
                    // An exclusive transaction on another connection holds the lock until the
                    // using block ends. While it is held, opening row 1 fails to read the
                    // observation types.
                    conexao.Execute("begin exclusive");   // the database is busy: reading the observation types fails
                    s.Run("linha 1");
                }
                Assert.StartsWith("Problema ao abrir tela de visita.", s.Alerta);
                // The failure appears as an alert, not as an unhandled error.
                Assert.Empty(s.Phone.Errors);
            }
        }

        [Fact]
        public void FiltroPorDatasEPrescritorMostraSoEssasVisitas()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar();
                var tela = s.Run("menu Visitas", "tocar icons8_Filter_96px", "digitar Prescritor ana paula", $"data Data Inicial {Dia(-30)}", $"data Data Final {Dia(-1)}", "tocar icons8_Checkmark_96px");
                var lista = Visitas(s);
                // The date range runs from 30 days ago to yesterday, and the name typed is
                // lowercase and partial.
                Assert.Equal(2, lista.Count);   // seed: Dra. Ana Paula Souza 3 and 20 days ago
                Assert.All(lista, v => Assert.Equal("Dra. Ana Paula Souza", v.Prescritor.Nome));
                Assert.Contains(Dia(-20), tela);
            }
        }

        [Fact]
        public void NovaVisitaMostraAsDuasMensagensESalvaComAPosicaoDoTelefone()
        {
            using (var s = new PhoneSession())
            {
                // Gives the fake geolocator a position; the finally block resets it to null for
                // the other tests.
                CrossGeolocator.Current.Position = new Position(-23.55, -46.63);
                try
                {
                    s.Entrar();
                    s.Run("menu Visitas", "tocar BotaoDeAcao", "linha Dra. Beatriz Campos", "tocar Salvar visita");
                    // Both validation messages are joined with "\n\r - " in a single alert.
                    Assert.Equal("A observação é obrigatória.\n\r - O tipo da observação é obrigatório.", s.Alerta);

                    // "responder" dismisses the alert; the form keeps the chosen prescriber.
                    s.Run("responder", "escolher PickerObservacoes Retorno solicitado", "digitar Observações Pediu retorno.", "tocar Salvar visita");
                    Assert.Contains("[toast] Visita concluída.", s.Phone.Messages);
                    var nova = Assert.Single(Visitas(s), v => v.Observacoes == "Pediu retorno.");
                    // A new visit is saved as pending, with the phone's position.
                    Assert.True(nova.Sync);
                    Assert.Equal("Dra. Beatriz Campos", nova.Prescritor.Nome);
                    Assert.Equal("Retorno solicitado", nova.TipoDeObservacao.Descricao);
                    Assert.Equal((-23.55, -46.63), (nova.Latitude.Value, nova.Longitude.Value));
                }
                finally { CrossGeolocator.Current.Position = null; }
            }
        }

        [Fact]
        public void AgendarProximaVisitaCriaOAgendamentoDoPrescritor()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar();
                s.Run(NovaVisita("Dra. Camila Rezende", "Visita de rotina", "Volto semana que vem."));
                // Turns on the next-visit switch and sets it five days ahead.
                s.Run("alternar Agendar próxima visita", $"data Próxima visita {Dia(5)}", "tocar Salvar visita");
                Assert.Contains("[toast] Visita concluída.", s.Phone.Messages);
                var visita = Guardada(s, v => v.Observacoes == "Volto semana que vem.");
                using (var conexao = s.Db.Connect())
                {
                    // The only pending appointment belongs to the same prescriber and is not
                    // linked to a visit.
                    var agendamento = conexao.Table<Agendamento>().ToList().Single(a => a.Sync);
                    Assert.Equal(visita.PrescritorId, agendamento.PrescritorId);
                    Assert.Equal(DateTime.Today.AddDays(5), agendamento.DataDoAgendamento);
                    Assert.Null(agendamento.VisitaId);
                }
            }
        }

        [Fact]
        public void EditarVisitaAbreComOTipoESalvaAsMudancas()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar();
                var tela = s.Run("menu Visitas", "linha Dra. Ana Paula Souza");
                Assert.Contains("──── Editar visita", tela);
                // The form opens with the stored type already chosen in the picker.
                Assert.Contains("[escolha PickerObservacoes: Apresentação de produto", tela);
                Assert.Contains("[campo Observações: Deixadas amostras com a secretária.]", tela);

                s.Run("digitar Observações Amostras entregues.", $"data Data da visita {Dia(2)}", "tocar Salvar visita");
                Assert.Contains("[toast] Visita editada com sucesso.", s.Phone.Messages);
                var editada = Visitas(s).Single(v => v.Observacoes == "Amostras entregues.");
                Assert.Equal(DateTime.Today.AddDays(2), editada.DataDaVisita);
                Assert.Equal("Apresentação de produto", editada.TipoDeObservacao.Descricao);   // the picker left as it opened
                Assert.Equal("Dra. Ana Paula Souza", editada.Prescritor.Nome);
                Assert.True(editada.Sync);
                // Guardada's Single confirms that one row still has this id.
                Guardada(s, v => v.Id == editada.Id);   // edited in place, not added
            }
        }

        [Fact]
        public void UltimosComentariosEVendasDoClienteDoPrescritor()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar();
                var tela = s.Run("menu Visitas", "tocar BotaoDeAcao", "linha Dra. Ana Paula Souza", "tocar Últimos comentários");
                // Comments are numbered newest first; item 3 is twenty days ago.
                Assert.Contains($"1. {Dia(0)} | Apresentação de produto | Deixadas amostras com a secretária.", tela);
                Assert.Contains($"3. {Dia(-20)} | Entrega de amostras | Pediu retorno com material de dermatologia.", tela);

                tela = s.Run("voltar", "tocar Vendas do cliente");
                // The sales page lists the client's sales by date, with the formula count and the
                // total.
                Assert.Contains($"1. {Dia(-1)} | Fórmulas(UN):  | 2 | Vendas:  | R$ 120", tela);
                Assert.Contains("lista VendasListView (2 itens)", tela);
            }
        }

        [Fact]
        public void LiteraturasDoFormularioAbreAsCategorias()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar();
                s.Run("menu Visitas", "tocar BotaoDeAcao", "linha 1", "tocar Literaturas");
                // The Literaturas button opens the category page.
                Assert.IsType<CategoriaLiteraturaPage>(s.Phone.CurrentPage);
            }
        }

        [Fact]
        public void ValidadorJuntaAsFalhasEObservacaoEmBrancoContaComoVazia()
        {
            var vm = new NovaVisitaViewModel { Observacoes = "   " };
            // An observation of spaces counts as empty, and both messages come back, the
            // observation one first.
            Assert.Equal(new[] { "A observação é obrigatória.", "O tipo da observação é obrigatório." }, new VisitaValidator(vm).Validar());

            // Choosing a type leaves only the observation message; filling the observation clears
            // it.
            vm.SelectedTipoDeObservacao = new TipoDeObservacaoViewModel { Id = Guid.NewGuid(), Descricao = "Visita de rotina" };
            Assert.Equal(new[] { "A observação é obrigatória." }, new VisitaValidator(vm).Validar());
            vm.Observacoes = "Ok";
            Assert.Empty(new VisitaValidator(vm).Validar());
        }

        [Fact]
        public void ProximaVisitaDesligadaDeNovoNaoAgendaNada()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar();
                s.Run(NovaVisita("Dra. Camila Rezende", "Visita de rotina", "Sem retorno."));
                // Turning the switch on and off again means the date set in between schedules
                // nothing.
                s.Run("alternar Agendar próxima visita", $"data Próxima visita {Dia(5)}", "alternar Agendar próxima visita", "tocar Salvar visita");
                Assert.Contains("[toast] Visita concluída.", s.Phone.Messages);
                using (var conexao = s.Db.Connect())
                    Assert.DoesNotContain(conexao.Table<Agendamento>().ToList(), a => a.Sync);
            }
        }

        [Fact]
        public void UltimasDezObservacoesEVendasSaoAsMaisRecentesDoPrescritor()
        {
            // Works on a bare database, with no PhoneSession or login.
            var db = new TestDb();
            Guid usuarioId = Guid.NewGuid(), ana = Guid.NewGuid(), outro = Guid.NewGuid();
            var tipo = new TipoDeObservacao { Id = Guid.NewGuid(), Descricao = "Visita de rotina", ContaId = TestDb.ContaId };
            using (var conexao = db.Connect())
            {
                conexao.Insert(tipo);
                conexao.Insert(new Prescritor { Id = ana, Nome = "Dra. Ana", UsuarioId = usuarioId });
                // Item i is dated i-12 days from today: v12 is today and v1 is eleven days ago.
                for (int i = 1; i <= 12; i++)   // oldest first
                {
                    conexao.Insert(new Visita { Id = Guid.NewGuid(), UsuarioId = usuarioId, PrescritorId = ana, TipoDeObservacaoId = tipo.Id, DataDaVisita = DateTime.Today.AddDays(i - 12), Observacoes = "v" + i });
                    conexao.Insert(new Venda { Id = Guid.NewGuid(), PrescritorId = ana, DataDeCadastro = DateTime.Today.AddDays(i - 12), TotalDeFormulas = i });
                }
                // Three distractors follow: a visit for another prescriber, a visit by another
                // user for the same prescriber, and a sale for another prescriber.
                conexao.Insert(new Visita { Id = Guid.NewGuid(), UsuarioId = usuarioId, PrescritorId = outro, TipoDeObservacaoId = tipo.Id, DataDaVisita = DateTime.Today.AddDays(1), Observacoes = "outro prescritor" });
                conexao.Insert(new Visita { Id = Guid.NewGuid(), UsuarioId = Guid.NewGuid(), PrescritorId = ana, TipoDeObservacaoId = tipo.Id, DataDaVisita = DateTime.Today.AddDays(1), Observacoes = "outro usuario" });
                conexao.Insert(new Venda { Id = Guid.NewGuid(), PrescritorId = outro, DataDeCadastro = DateTime.Today.AddDays(1), TotalDeFormulas = 99 });
            }
            // Range(3, 10) is 3 to 12; reversed it gives 12 down to 3. These are the ten most
            // recent, newest first, so v1 and v2 drop out.
            var esperadas = Enumerable.Range(3, 10).Reverse().ToList();

            using (var services = new VisitaServices(db.Connect()))
            {
                var observacoes = services.GetUltimasObservacoesDoPrescritor(usuarioId, ana);
                Assert.Equal(esperadas.Select(i => "v" + i), observacoes.Select(o => o.Observacao));
                Assert.All(observacoes, o => Assert.Equal("Visita de rotina", o.TipoDaObservacao));
            }
            using (var services = new VendaServices(db.Connect()))
                Assert.Equal(esperadas, services.GetUltimasVendasDoPrescritor(usuarioId, ana).Select(v => v.TotalDeFormulas));
        }
    }
}

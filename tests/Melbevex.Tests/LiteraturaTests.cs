/*
 * Tests the literature screens end to end on the simulated phone, and the categoria and literatura
 * services directly against a test database. Download progress is read from console output,
 * because local notifications print there: the constructor redirects Console.Out into notificacoes
 * and Dispose puts the original writer back. Most screen tests start from ComLiteraturasBaixadas,
 * which logs in and runs one refresh against the stub API. The first test shows that this refresh
 * stores four literatures.
 */
using System;
using System.IO;
using System.Linq;
using Melbevex.Applications.Services.CategoriasDasLiteraturas;
using Melbevex.Applications.Services.Literaturas;
using Melbevex.Applications.Services.Literaturas.Dtos;
using Melbevex.CrossCutting.Constantes;
using Melbevex.Domain.Entities.CategoriasDasLiteraturas;
using Melbevex.Domain.Entities.Literaturas;
using Melbevex.Util;
using Melbevex.ViewModels;
using Melbevex.ViewModels.Visita;
using Melbevex.Views;
using Microsoft.AspNetCore.Builder;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xunit;

namespace Melbevex.Tests
{
    public class LiteraturaTests : IDisposable
    {
        // The phone's notifications are printed to the console (stubs/Plugin.LocalNotifications).
        readonly TextWriter console = Console.Out;
        readonly StringWriter notificacoes = new StringWriter();

        public LiteraturaTests() => Console.SetOut(notificacoes);

        public void Dispose() => Console.SetOut(console);
        /// <summary>
        /// Used only as text to find and replace in a copy of the seed, so that one literature's
        /// hash changes on the server.
        /// </summary>
        const string HashDoRoteiro = "18d31ff3-6344-ea22-1718-7d983beb0c1e";   // "Roteiro de visita" in seed.json

        static PhoneSession ComLiteraturasBaixadas()
        {
            var s = new PhoneSession();
            s.Entrar();
            s.Run("menu Literaturas", "atualizar");
            return s;
        }

        /// <summary>
        /// The cast throws if the phone is not showing the literature list page.
        /// </summary>
        static string[] Nomes(PhoneSession s) =>
            ((ListagemDeLiteraturaViewModel)s.Pagina<ListagemDeLiteraturaPage>().BindingContext).Literaturas.Select(l => l.Nome).ToArray();

        /// <summary>
        /// Starts or stops the app and waits for it, then returns the app so that building and
        /// starting fit in one expression.
        /// </summary>
        static WebApplication Ligar(WebApplication api, bool ligar = true)
        {
            (ligar ? api.StartAsync() : api.StopAsync()).Wait();
            return api;
        }

        /// <summary>
        /// Splitting on n occurrences of "Baixando" gives n + 1 parts, so "x Baixando y Baixando z"
        /// counts 2. The tests read this as the number of downloads since the test began.
        /// </summary>
        int Baixados => notificacoes.ToString().Split("Baixando").Length - 1;

        [Fact]
        public void AtualizarBaixaAsLiteraturasGuardaOsArquivosEListaAsCategorias()
        {
            using (var s = ComLiteraturasBaixadas())
            {
                var categorias = ((CategoriaLiteraturaPageViewModel)s.Pagina<CategoriaLiteraturaPage>().BindingContext).Categorias;
                // The two fixed categories come first, then the categories in use, in name order.
                Assert.Equal(new[] { "Obrigatórios", "(Sem Categoria)", "Cardiologia", "Dermatologia" }, categorias.Select(c => c.Nome));
                Assert.Contains("Literaturas: Baixando 4/4.", notificacoes.ToString());
                using (var conexao = s.Db.Connect())
                {
                    var literaturas = conexao.Table<Literatura>().ToList();
                    Assert.Equal(4, literaturas.Count);
                    Assert.All(literaturas, l =>
                    {
                        // Every file is stored under the data folder's "arquivos" directory, named
                        // with its extension.
                        Assert.Equal(Path.Combine(s.Db.Folder, "arquivos", l.NomeComExtensao), l.CaminhoDaLiteratura);
                        Assert.True(File.Exists(l.CaminhoDaLiteratura));
                    });
                }

                // A second refresh with the same hashes downloads nothing, so the count stays at 4
                // and no alert appears.
                s.Run("atualizar");
                Assert.Equal(4, Baixados);
                Assert.Null(s.Alerta);
            }
        }

        [Fact]
        public void AtualizarSemConexaoMostraOAlertaEParaOSpinner()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar();
                s.Run("menu Literaturas");
                // Connectivity is static state; PhoneSession sets it back to true when it is
                // created and when it is disposed.
                CrossConnectivity.Current.IsConnected = false;
                s.Run("atualizar");
                Assert.Equal("Sem conexão com a internet", s.Alerta);
                // The refresh spinner has to stop even though the refresh never started.
                Assert.False(s.Pagina<CategoriaLiteraturaPage>().FindByName<ListView>("CategoriasListView").IsRefreshing);
                Assert.Equal(0, Baixados);
            }
        }

        [Fact]
        public void CategoriaEscolhidaListaSuasLiteraturas()
        {
            using (var s = ComLiteraturasBaixadas())
            {
                s.Run("linha Obrigatórios");
                Assert.Equal(new[] { "Tabela de preços 2025" }, Nomes(s));
                s.Run("voltar", "linha Dermatologia");
                Assert.Equal(new[] { "Estudo clínico Dermaclin" }, Nomes(s));
            }
        }

        [Fact]
        public void FiltroPorNomeMostraSoAsLiteraturasQueCombinam()
        {
            using (var s = ComLiteraturasBaixadas())
            {
                s.Run("linha (Sem Categoria)");
                Assert.Equal(2, Nomes(s).Length);
                // Matching ignores case: "ROTEIRO" finds the one literature whose name starts with
                // "Roteiro".
                s.Run("tocar icons8_Filter_96px", "digitar Descrição ROTEIRO", "tocar icons8_Checkmark_96px");
                Assert.Equal(new[] { "Roteiro de visita" }, Nomes(s));
            }
        }

        [Fact]
        public void LiteraturaEscolhidaAbreOArquivoESemOArquivoApagaORegistro()
        {
            using (var s = ComLiteraturasBaixadas())
            {
                // The category row is tapped once and the literature row twice, so the file is
                // opened once per tap.
                s.Run("linha (Sem Categoria)", "linha Roteiro de visita", "linha Roteiro de visita");
                Assert.Equal(2, s.Phone.Messages.Count(m => m.StartsWith("[arquivo aberto]") && m.Contains("roteiro-de-visita.txt")));

                // The file is deleted on disk but its row stays, which is the case handled next.
                File.Delete(Path.Combine(s.Db.Folder, "arquivos", "Tabela-de-precos.pdf"));
                s.Run("linha Tabela de preços 2025");
                Assert.Equal("Arquivo não encontrado: Tabela-de-precos.pdf", s.Alerta);
                // A missing file removes the record. The list drops that entry and the table goes
                // from 4 rows to 3.
                Assert.Equal(new[] { "Roteiro de visita" }, Nomes(s));
                using (var conexao = s.Db.Connect())
                    Assert.Equal(3, conexao.Table<Literatura>().Count());
            }
        }

        [Fact]
        public void AtualizarQueNaoConsegueGuardarOArquivoMostraOAlertaEmVezDoSucesso()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar();
                // An empty file named "arquivos" takes the place of the folder, so saving any
                // download fails.
                File.WriteAllText(Path.Combine(s.Db.Folder, "arquivos"), "");   // the phone's storage refuses the files
                s.Run("menu Literaturas", "atualizar");
                Assert.Equal("Ocorreu um erro ao sincronizar os dados, tente novamente", s.Alerta);

                // After the first alert is dismissed, a refresh from the category page fails the
                // same way.
                s.Run("responder", "linha (Sem Categoria)", "atualizar");
                Assert.Single(s.Phone.Dialogs);
                Assert.Equal("Ocorreu um erro ao sincronizar os dados, tente novamente", s.Alerta);
                // The success notification must not be printed, and no literature row may be kept
                // after the failure.
                Assert.DoesNotContain("baixadas com sucesso", notificacoes.ToString());
                using (var conexao = s.Db.Connect())
                    Assert.Equal(0, conexao.Table<Literatura>().Count());
            }
        }

        [Fact]
        public void HashNovoNoServidorBaixaALiteraturaDeNovo()
        {
            using (var s = ComLiteraturasBaixadas())
            {
                var novo = Guid.NewGuid();
                var seed = Path.Combine(s.Db.Folder, "seed.json");
                // The copy sits in the data folder and differs from the bundled seed only in the
                // replaced hash.
                File.WriteAllText(seed, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")).Replace(HashDoRoteiro, novo.ToString()));
                // Api.Dispose stops the first server and clears both URL variables, so only the
                // API URL is set again below.
                s.Api.Dispose();
                var api = Ligar(MelbevexApi.MelbevexApiServer.Build(new[] { "--urls", "http://127.0.0.1:0" }, seed));
                Environment.SetEnvironmentVariable("MELBEVEX_API_URL", api.Urls.First() + "/");
                try
                {
                    // The new server knows no token of the phone: an expired one makes the app log in again.
                    DadosDoUsuarioLogado.UsuarioDto.UltimoToken.DataDeExpiracao = DateTime.Now;
                    using (var conexao = s.Db.Connect())
                        conexao.Execute("update Token set DataDeExpiracao = ?", DateTime.Now);
                    s.Run("atualizar");
                    // Only the changed literature downloads: "1/1" is printed and the total goes
                    // from 4 to 5.
                    Assert.Contains("Literaturas: Baixando 1/1.", notificacoes.ToString());
                    Assert.Equal(5, Baixados);
                    using (var conexao = s.Db.Connect())
                    {
                        // The row is updated in place (still 4 rows) and now carries the new hash.
                        Assert.Equal(4, conexao.Table<Literatura>().Count());
                        Assert.Equal(novo, conexao.Table<Literatura>().Single(l => l.Nome == "Roteiro de visita").Hash);
                    }
                }
                finally
                {
                    // The new server is stopped in finally, so it never outlives a failed
                    // assertion.
                    Ligar(api, false);
                }
            }
        }

        [Fact]
        public void CategoriasDoUsuarioSaoAsFixasEAsUsadasNaoExcluidasPorNome()
        {
            var db = new TestDb();
            Guid usuario = Guid.NewGuid(), outro = Guid.NewGuid();
            Guid zeta = Guid.NewGuid(), alfa = Guid.NewGuid(), excluida = Guid.NewGuid(), deOutro = Guid.NewGuid();
            using (var conexao = db.Connect())
            {
                // The data covers three cases: "Beta" is excluded, "Outra" is used only by another
                // user, and "Sem uso" is used by nobody.
                foreach (var (id, nome) in new[] { (zeta, "Zeta"), (alfa, "Alfa"), (excluida, "Beta"), (deOutro, "Outra"), (Guid.NewGuid(), "Sem uso") })
                    conexao.Insert(new CategoriaDaLiteratura(id, nome, TestDb.ContaId, DateTime.Now, null, id == excluida, null, null, null));
                // The null category gives the user one literature with no category.
                foreach (var (dono, categoria) in new[] { (usuario, (Guid?)zeta), (usuario, alfa), (usuario, excluida), (usuario, null), (outro, deOutro) })
                    conexao.Insert(new Literatura(Guid.NewGuid(), dono, "", "x.pdf", "pdf", TestDb.ContaId, DateTime.Now, false, "x", categoria, false, null));
            }
            using (var services = new CategoriaDaLiteraturaServices(db.Connect()))
            {
                var categorias = services.GetCategoriaDasLiteraturasDoUsuario(usuario);
                // Only Alfa and Zeta remain after the fixed pair. Beta drops out because of the
                // flag set only for excluida, and the other two have no literature from this user.
                Assert.Equal(new[] { "Obrigatórios", "(Sem Categoria)", "Alfa", "Zeta" }, categorias.Select(c => c.Nome));
                // The fixed categories use sentinel ids: FakeCategoriaObrigatorios, and Guid.Empty
                // for "(Sem Categoria)".
                Assert.Equal(new[] { MelbevexConstants.FakeCategoriaObrigatorios, Guid.Empty }, categorias.Take(2).Select(c => c.Id));
            }
        }

        [Fact]
        public void ListaDaCategoriaEhPaginadaEContadaComOFiltroDeNome()
        {
            var db = new TestDb();
            Guid usuario = Guid.NewGuid(), categoria = Guid.NewGuid();
            using (var conexao = db.Connect())
            {
                for (int i = 0; i < 25; i++)
                    conexao.Insert(new Literatura(Guid.NewGuid(), usuario, "", $"Bula-{i}.PDF", "PDF", TestDb.ContaId, DateTime.Now, false, $"Bula {i}", categoria, i == 0, null));
                // This literature has no category, so it must not appear in the category counts.
                conexao.Insert(new Literatura(Guid.NewGuid(), usuario, "", "solta.pdf", "pdf", TestDb.ContaId, DateTime.Now, false, "Solta", null, false, null));
            }
            using (var services = new LiteraturaServices(db.Connect()))
            {
                var todas = new FiltroLiteraturaDto { CategoriaId = categoria };
                Assert.Equal(25, services.CountLiteraturas(usuario, todas));
                Assert.Equal(20, services.GetAllPaginado(usuario, todas, 0, 20).Count);
                // Pages start at 0. With a page size of 20, the 25 rows split into 20 and 5.
                Assert.Equal(5, services.GetAllPaginado(usuario, todas, 1, 20).Count);
                // Rows stored as "PDF" come back with a lower-case extension.
                Assert.All(services.GetAllPaginado(usuario, todas, 0, 20), l => Assert.Equal("pdf", l.Extensao));

                var bula1 = new FiltroLiteraturaDto { CategoriaId = categoria, NomeComExtensao = "bula-1" };   // Bula-1 and Bula-10..19
                // The count (1 + 10 = 11) matches the filtered list, so count and page use the
                // same filter.
                Assert.Equal(11, services.CountLiteraturas(usuario, bula1));
                Assert.Equal(11, services.GetAllPaginado(usuario, bula1, 0, 20).Count);

                Assert.Equal(new[] { "Bula 0" }, services.GetAllPaginado(usuario, new FiltroLiteraturaDto { CategoriaId = MelbevexConstants.FakeCategoriaObrigatorios }, 0, 20).Select(l => l.Nome));
                // Guid.Empty selects the literatures with no category.
                Assert.Equal(new[] { "Solta" }, services.GetAllPaginado(usuario, new FiltroLiteraturaDto { CategoriaId = Guid.Empty }, 0, 20).Select(l => l.Nome));
            }
        }
    }
}

/*
 * Drives a simulated phone through scripted UI commands and checks the app's synchronization with
 * an in-process API server. The tests check three things: the request body posted to
 * sync/enviar-alteracoes, which sync routes were called, and the Sync flags left in the local
 * SQLite file. Most tests log in and make one pending change on the phone with Reagendar. They
 * then change the server through AlterarNoServidor, so both directions have something to carry.
 * Rotas and Pedido read the requests recorded in s.Api.Pedidos, while Pendentes and Consulta open
 * their own connections on the test database after the UI has run.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;
using Melbevex.Applications.Services.Configuracoes;
using Melbevex.Domain.Entities.Configuracoes;
using Melbevex.Domain.Entities.Visitas;
using Melbevex.Host;
using Melbevex.Util;
using Plugin.Connectivity;
using Xunit;

namespace Melbevex.Tests
{
    public class SincronizacaoTests
    {
        /// <summary>
        /// Name that AlterarNoServidor writes to the server. Tests look for it in a rendered screen
        /// or in the Prescritor table to tell whether the server's changes were received.
        /// </summary>
        const string NoServidor = "Dr. Alterado no Servidor";
        /// <summary>
        /// Reschedules the first list row to three days from today and saves it, with the date in
        /// the dd/MM/yyyy form the date field takes. The refused-token test shows that this leaves
        /// exactly one row pending.
        /// </summary>
        static readonly string[] Reagendar = { "linha 1", "tocar Reagendar visita", "data Data da visita " + DateTime.Today.AddDays(3).ToString("dd/MM/yyyy"), "tocar icons8_Save_96px" };

        /// <summary>
        /// A pull-to-refresh followed by the answer to the sync dialog. The value of botao picks
        /// the mode, "Enviar e receber" or "Somente enviar".
        /// </summary>
        static string[] Sincronizar(string botao) => new[] { "atualizar", "responder " + botao };

        /// <summary>
        /// Adds up the rows with Sync = 1 across these six tables; a table left out of the list is
        /// not counted. Zero means every pending row was sent and cleared.
        /// </summary>
        static int Pendentes(TestDb db)
        {
            using (var c = db.Connect())
                return new[] { "Prescritor", "Telefone", "Endereco", "HorarioPrescritor", "Agendamento", "Visita" }
                    .Sum(t => c.ExecuteScalar<int>($"select count(*) from {t} where Sync = 1"));
        }

        /// <summary>
        /// A statement starting with lowercase "select" returns the first column of each row,
        /// joined with commas; two ids give "a,b" and no rows give an empty string. Any other
        /// statement returns its affected-row count as text. The prefix check is case-sensitive.
        /// </summary>
        static string Consulta(TestDb db, string sql, params object[] args)
        {
            using (var c = db.Connect())
                return sql.StartsWith("select") ? string.Join(",", c.QueryScalars<string>(sql, args)) : c.Execute(sql, args).ToString();
        }

        /// <summary>
        /// Routes of the requests recorded after the first desde ones, in order, with "login"
        /// dropped. Comparing this to a one-element array asserts exactly which sync calls were
        /// made.
        /// </summary>
        static string[] Rotas(PhoneSession s, int desde) => s.Api.Pedidos.Skip(desde).Select(p => p.Rota).Where(r => r != "login").ToArray();

        /// <summary>
        /// Parses the body of the latest request to rota. Last throws, and so fails the test, when
        /// no such request was made.
        /// </summary>
        static JsonNode Pedido(PhoneSession s, string rota) => JsonNode.Parse(s.Api.Pedidos.Last(p => p.Rota == rota).Corpo);

        /// <summary>
        /// Reads the "Id" of each element of a JSON array as a Guid.
        /// </summary>
        static Guid[] Ids(JsonNode lista) => lista.AsArray().Select(x => (Guid)x["Id"]).ToArray();

        // Another client changes the server's data: renames the first prescriber and gives it an appointment tomorrow.
        static void AlterarNoServidor(ApiServer api)
        {
            // A separate HttpClient logs in as the same user, so the change reaches the server
            // through its normal send route.
            var http = new HttpClient { BaseAddress = new Uri(api.Url) };
            // Posts JSON and parses the reply synchronously by blocking on .Result.
            JsonNode Post(string rota, JsonNode corpo) => JsonNode.Parse(http.PostAsync(rota,
                new StringContent(corpo.ToJsonString(), Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);
            // The login reply supplies the TokenDeAcesso and UsuarioId used below.
            var token = Post("login", new JsonObject { ["Login"] = ApiServer.Email, ["Senha"] = ApiServer.Senha });
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)token["TokenDeAcesso"]);
            // Downloads the user's initial data, which supplies the existing records to modify.
            var dados = JsonNode.Parse(http.GetStringAsync("sync/dados-iniciais/" + token["UsuarioId"]).Result);
            // Ordinal sorting by name picks the same prescriber on every run, whatever order the
            // server returns. DeepClone detaches the node from dados, because a JsonNode can
            // belong to only one parent and it is placed in a new array below.
            var prescritor = dados["Prescritores"].AsArray().OrderBy(p => (string)p["Nome"], StringComparer.Ordinal).First().DeepClone();
            prescritor["Nome"] = NoServidor;
            // Copies the first appointment as a template and gives it a new Id, so it arrives as
            // an addition. It is tied to the renamed prescriber and set for tomorrow at 07:00.
            var agendamento = dados["Agendamentos"][0].DeepClone();
            agendamento["Id"] = Guid.NewGuid();
            agendamento["PrescritorId"] = prescritor["Id"].DeepClone();
            agendamento["DataDoAgendamento"] = DateTime.Today.AddDays(1).AddHours(7);
            // Only prescribers and appointments are sent; the other collections are absent from
            // the body.
            Post("sync/enviar-alteracoes", new JsonObject
            { ["UsuarioId"] = token["UsuarioId"].DeepClone(), ["Prescritores"] = new JsonArray(prescritor), ["Agendamentos"] = new JsonArray(agendamento) });
        }

        [Fact]
        public void EnviarEReceberEnviaOQueMudouNoTelefoneERecebeOQueMudouNoServidor()
        {
            using var s = new PhoneSession();
            s.Entrar();
            // The pending changes made on the phone are a reschedule, a visit on row 2, and a new
            // prescriber with a mobile number, a business address and one Monday morning time.
            s.Run(Reagendar);
            s.Run("linha 2", "tocar Visitar", "escolher PickerObservacoes Visita de rotina", "digitar Observações Ok", "tocar Salvar visita");
            s.Run("menu Prescritores", "tocar BotaoDeAcao", "digitar Nome Dra. Nova", "digitar Crm 1 SP", "tocar Próximo passo",
                "digitar Celular 11987654321", "tocar Próximo passo", "digitar EnderecoComercialCep 01001000",
                "digitar EnderecoComercialNumero 100", "tocar Próximo passo", "digitar SegundaHorarioDaManha 09:00", "tocar Salvar prescritor");
            AlterarNoServidor(s.Api);

            // A single sync with both directions; its final screen is kept to check what was
            // received.
            var tela = s.Run(Sincronizar("Enviar e receber"));

            var enviado = Pedido(s, "sync/enviar-alteracoes");
            Assert.Equal("Dra. Nova", (string)enviado["Prescritores"].AsArray().Single()["Nome"]);
            Assert.Equal(2, enviado["Agendamentos"].AsArray().Count);
            Assert.Single(enviado["Visitas"].AsArray());
            // The number was typed as bare digits and arrives formatted, so the app formats it
            // before storing or sending.
            Assert.Contains(enviado["Telefones"].AsArray(), t => (string)t["Numero"] == "(11) 98765-4321");
            Assert.Contains(enviado["Enderecos"].AsArray(), e => (string)e["Cep"] == "01001000");
            Assert.Single(enviado["MelhoresHorarios"].AsArray());
            // After the send no row is pending, and the same run also shows the server's rename
            // and its new appointment dated tomorrow.
            Assert.Equal(0, Pendentes(s.Db));
            Assert.Contains(NoServidor, tela);
            Assert.Contains(DateTime.Today.AddDays(1).ToString("dd/MM/yyyy") + " | " + NoServidor, s.Run("menu Agendamentos"));
        }

        [Fact]
        public void SomenteEnviarEnviaOsPendentesENaoRecebe()
        {
            using var s = new PhoneSession();
            s.Entrar();
            s.Run(Reagendar);
            AlterarNoServidor(s.Api);
            // Counting here keeps the earlier requests out of Rotas, leaving only those made by
            // the sync below.
            var antes = s.Api.Pedidos.Count;
            s.Run(Sincronizar("Somente enviar"));
            Assert.Equal(new[] { "sync/enviar-alteracoes" }, Rotas(s, antes));
            Assert.Equal(0, Pendentes(s.Db));
            // The send-only mode did not receive the server's rename.
            Assert.DoesNotContain(NoServidor, s.Run("menu Prescritores"));
        }

        [Fact]
        public void SemPendentesNaoEnviaMasRecebe()
        {
            using var s = new PhoneSession();
            s.Entrar();
            // Nothing is pending on the phone, so the receive must be the only sync request.
            AlterarNoServidor(s.Api);
            var antes = s.Api.Pedidos.Count;
            var tela = s.Run(Sincronizar("Enviar e receber"));
            Assert.Equal(new[] { "sync/receber-atualizacoes" }, Rotas(s, antes));
            Assert.Contains(NoServidor, tela);
        }

        [Fact]
        public void SemConexaoOuComTokenRecusadoMostraOAlertaENadaFicaSincronizado()
        {
            using var s = new PhoneSession();
            s.Entrar();
            s.Run(Reagendar);
            var antes = s.Api.Pedidos.Count;
            // With the connectivity flag off, the alert appears and no request is made.
            CrossConnectivity.Current.IsConnected = false;
            s.Run(Sincronizar("Enviar e receber"));
            Assert.Equal("Sem conexão com a internet para realizar a sincronização.", s.Alerta);
            Assert.Empty(Rotas(s, antes));

            // Dismisses the alert before the next sync.
            s.Run("responder OK");
            CrossConnectivity.Current.IsConnected = true;
            // The server refuses this token. The send fails, no receive is attempted after it, and
            // the reschedule stays pending.
            DadosDoUsuarioLogado.UsuarioDto.UltimoToken.TokenDeAcesso = "recusado";
            s.Run(Sincronizar("Enviar e receber"));
            Assert.Equal("O Servidor retornou status de erro. Token de acesso ausente, inválido ou expirado.", s.Alerta);
            Assert.Equal(new[] { "sync/enviar-alteracoes" }, Rotas(s, antes));
            Assert.Equal(1, Pendentes(s.Db));
        }

        [Fact]
        public void ASincronizacaoEmSegundoPlanoRodaSozinhaNoSeuPeriodo()
        {
            // Sets a one-second period before the session starts. The finally block clears it so
            // later tests run with the default.
            Environment.SetEnvironmentVariable("MELBEVEX_SYNC_SECONDS", "1");
            try
            {
                using var s = new PhoneSession();
                s.Entrar();
                s.Run(Reagendar);
                AlterarNoServidor(s.Api);
                // Waits three seconds, enough for at least one one-second cycle, without any user
                // action.
                s.Run("esperar 3");
                Assert.Contains("[serviço] sincronização concluída", s.Phone.Messages);
                Assert.Equal(0, Pendentes(s.Db));
                // The rename from the server reached the local table through the background run.
                Assert.Equal(NoServidor, Consulta(s.Db, "select Nome from Prescritor where Nome = ?", NoServidor));
            }
            finally
            {
                Environment.SetEnvironmentVariable("MELBEVEX_SYNC_SECONDS", null);
            }
        }

        [Fact]
        public void OutroTelefoneDoMesmoUsuarioRecebeOQueOPrimeiroEnviou()
        {
            using var s = new PhoneSession();
            s.Entrar();
            s.Run(Reagendar);
            // Joins Id and date, so the comparison checks both the rescheduled row and its new
            // date.
            const string Reagendado = "select Id || DataDoAgendamento from Agendamento where Sync = 1";
            var enviado = Consulta(s.Db, Reagendado);
            s.Run(Sincronizar("Somente enviar"));

            // A second phone with its own empty database logs in as the same user. The rescheduled
            // date must reach it through the initial download, stored with Sync = 0.
            var outro = new TestDb();
            var segundo = Phone.Start(outro.Folder, TextWriter.Null);
            foreach (var comando in new[] { "digitar Email " + ApiServer.Email, "digitar Senha " + ApiServer.Senha, "tocar Login" })
                segundo.Run(comando);
            // The second phone is closed before its database is queried.
            segundo.Exit();
            // Contains is used because the query may join several rows with commas.
            Assert.Contains(enviado, Consulta(outro, Reagendado.Replace("Sync = 1", "Sync = 0")));
        }

        [Fact]
        public void SoOsPendentesDoUsuarioSaoEnviadosESoOsEnviadosFicamSincronizados()
        {
            using var s = new PhoneSession();
            s.Entrar();
            s.Run(Reagendar);
            var pendente = Consulta(s.Db, "select Id from Agendamento where Sync = 1");
            // Takes a row that is not pending and makes it pending under a random other user.
            var deOutroUsuario = Consulta(s.Db, "select Id from Agendamento where Sync = 0 limit 1");
            Consulta(s.Db, "update Agendamento set Sync = 1, UsuarioId = ? where Id = ?", Guid.NewGuid().ToString(), deOutroUsuario);
            s.Run(Sincronizar("Somente enviar"));

            var enviado = Pedido(s, "sync/enviar-alteracoes");
            // Only the current user's pending appointment is sent, and no other collection carries
            // ids.
            Assert.Equal(new[] { Guid.Parse(pendente) }, Ids(enviado["Agendamentos"]));
            Assert.Empty(Ids(enviado["Visitas"]).Concat(Ids(enviado["Prescritores"])).Concat(Ids(enviado["Telefones"])));
            // The other user's row is still pending, while the user's own sent row was cleared.
            Assert.Equal(deOutroUsuario, Consulta(s.Db, "select Id from Agendamento where Sync = 1"));
        }

        [Fact]
        public void UmaFalhaNoMeioDoRecebimentoDesfazTudoEMostraOAlerta()
        {
            using var s = new PhoneSession();
            s.Entrar();
            AlterarNoServidor(s.Api);
            // This trigger aborts every update on Venda, so the receive fails partway through. The
            // rename in the same receive does not show either.
            Consulta(s.Db, "create trigger falha before update on Venda begin select raise(abort, 'falha'); end");
            Assert.DoesNotContain(NoServidor, s.Run(Sincronizar("Enviar e receber")));
            Assert.Equal("Ocorreu um erro ao sincronizar os dados, tente novamente", s.Alerta);

            s.Run("responder OK");
            // Once the trigger is dropped, the next sync succeeds, so the failed run left nothing
            // that blocks a retry.
            Consulta(s.Db, "drop trigger falha");
            Assert.Contains(NoServidor, s.Run(Sincronizar("Enviar e receber")));
        }

        [Fact]
        public void RecebimentoRecusadoPeloServidorMostraOAlerta()
        {
            using var s = new PhoneSession();
            s.Entrar();
            // With nothing pending, the receive is the only request, and the server refuses it.
            AlterarNoServidor(s.Api);
            DadosDoUsuarioLogado.UsuarioDto.UltimoToken.TokenDeAcesso = "recusado";
            var antes = s.Api.Pedidos.Count;
            Assert.DoesNotContain(NoServidor, s.Run(Sincronizar("Enviar e receber")));
            Assert.Equal(new[] { "sync/receber-atualizacoes" }, Rotas(s, antes));
            Assert.Equal("O Servidor retornou status de erro. Token de acesso ausente, inválido ou expirado.", s.Alerta);
        }

        [Fact]
        public void ListaDeLiteraturasRecusadaPeloServidorMostraOAlerta()
        {
            using var s = new PhoneSession();
            s.Entrar();
            s.Run("menu Literaturas");
            DadosDoUsuarioLogado.UsuarioDto.UltimoToken.TokenDeAcesso = "recusado";
            // Refreshing the literature list with a refused token shows the same server-error
            // alert.
            s.Run("atualizar");
            Assert.Equal("O Servidor retornou status de erro. Token de acesso ausente, inválido ou expirado.", s.Alerta);
        }

        [Fact]
        public void AJanelaDoTempoSyncAppLimitaAsVisitasInformadasAoServidor()
        {
            using var s = new PhoneSession();
            s.Entrar();
            var conta = DadosDoUsuarioLogado.UsuarioDto.ContaId;
            var config = new ConfiguracaoServices(s.Db.Connect());
            // The default window starts two months before now; the one-minute range allows for the
            // time spent in between.
            Assert.InRange(config.GetDateSyncByContaId(conta), DateTime.Now.AddMonths(-2).AddMinutes(-1), DateTime.Now.AddMonths(-2));
            // Reusing one Id makes AddOrEdit update a single configuration on each pass.
            var id = Guid.NewGuid();
            // Each setting maps to a start at today's midnight: two months back, one month back or
            // seven days back.
            foreach (var (tempo, inicio) in new[] { (TempoSyncApp.DoisMeses, DateTime.Today.AddMonths(-2)),
                (TempoSyncApp.UmMes, DateTime.Today.AddMonths(-1)), (TempoSyncApp.UmaSemana, DateTime.Today.AddDays(-7)) })
            {
                config.AddOrEdit(new Configuracao { Id = id, ContaId = conta, TempoSyncApp = tempo });
                Assert.Equal(inicio, config.GetDateSyncByContaId(conta));
            }
            // The loop ends on UmaSemana, so the sync below uses the seven-day window.
            config.Dispose();

            s.Run(Sincronizar("Enviar e receber"));
            // The receive request lists, under Visitas.DataSync, the ids of the local visits the
            // window covers.
            var informadas = Ids(Pedido(s, "sync/receber-atualizacoes")["Visitas"]["DataSync"]).OrderBy(x => x).ToList();
            using (var c = s.Db.Connect())
            {
                var visitas = c.Table<Visita>().ToList();
                // Only visits registered after the window's start are listed.
                Assert.Equal(visitas.Where(v => v.DataDeCadastro > DateTime.Today.AddDays(-7)).Select(v => v.Id).OrderBy(x => x), informadas);
                // At least one visit falls inside the window and one outside it, so the filter
                // really excludes something.
                Assert.InRange(informadas.Count, 1, visitas.Count - 1);
            }
        }
    }
}

/*
 * Calls the application services directly, without the phone UI, against an ApiServer and fresh
 * TestDb files. The tests cover online and offline login, sending an edited prescriber and reading
 * it back from a second database, and token renewal. The ApiServer is live only inside each test's
 * using block. Each service gets its own connection from Connect, except the send, where four
 * services share one connection.
 */
using System;
using System.Linq;
using Melbevex.Applications.Services.Agendamentos;
using Melbevex.Applications.Services.Prescritores;
using Melbevex.Applications.Services.Prescritores.Dtos;
using Melbevex.Applications.Services.Sincronizacoes;
using Melbevex.Applications.Services.Tokens;
using Melbevex.Applications.Services.Usuarios;
using Melbevex.Applications.Services.Visitas;
using Xunit;

namespace Melbevex.Tests
{
    public class SyncTests
    {
        [Fact]
        public void PrimeiroLoginOnlineGuardaOsDadosESegundoEntraOffline()
        {
            using (new ApiServer())
            {
                var db = new TestDb();
                using (var services = new UsuarioServices(db.Connect()))
                {
                    // The first login, made online, reports PrimeiroLogin and stores a token.
                    var usuario = services.FazerLogin(ApiServer.Email, ApiServer.Senha, true, true);
                    Assert.True(usuario.PrimeiroLogin);
                    Assert.NotNull(usuario.UltimoToken);
                }
                // The same credentials succeed again with the third argument false, working from
                // what the first login stored.
                using (var services = new UsuarioServices(db.Connect()))
                    Assert.NotNull(services.FazerLogin(ApiServer.Email, ApiServer.Senha, false));
                // A wrong password returns null rather than throwing.
                using (var services = new UsuarioServices(db.Connect()))
                    Assert.Null(services.FazerLogin(ApiServer.Email, "errada", false, true));
            }
        }

        [Fact]
        public void PrescritorAlteradoEnviadoFicaSincronizadoEVoltaDoServidor()
        {
            using (new ApiServer())
            {
                var db = new TestDb();
                Applications.Services.Usuarios.Dtos.UsuarioDto usuario;
                using (var services = new UsuarioServices(db.Connect()))
                    usuario = services.FazerLogin(ApiServer.Email, ApiServer.Senha, false, true);

                PrescritorDto prescritor;
                using (var services = new PrescritorServices(db.Connect()))
                {
                    // Takes the first prescriber of the first page (offset 0, 20 per page) and
                    // reloads it in full before editing.
                    prescritor = services.GetListaPaginada(usuario.Id, null, 0, 20).First();
                    prescritor = services.GetById(prescritor.Id, true);
                    prescritor.Nome = "Nome Alterado";
                    // Marks the prescriber pending, so EnviarDados picks it up.
                    prescritor.Sync = true;
                    services.Edit(prescritor);
                }

                // One connection is shared by all four services used in the send.
                var conexao = db.Connect();
                using (var sincronizacao = new SincronizacaoServices(conexao))
                using (var visitas = new VisitaServices(conexao))
                using (var prescritores = new PrescritorServices(conexao))
                using (var agendamentos = new AgendamentoServices(conexao))
                {
                    sincronizacao.EnviarDados(usuario, usuario.UltimoToken.TokenDeAcesso, visitas, prescritores, agendamentos);
                    // After the send, the prescriber is no longer returned as pending.
                    Assert.Empty(prescritores.GetDataSync(usuario.Id));
                }

                // A fresh database that logs in downloads the server's copy, which includes the
                // rename.
                var outro = new TestDb();
                using (var services = new UsuarioServices(outro.Connect()))
                    services.FazerLogin(ApiServer.Email, ApiServer.Senha, false, true);
                using (var services = new PrescritorServices(outro.Connect()))
                    Assert.Equal("Nome Alterado", services.GetById(prescritor.Id, true).Nome);
            }
        }

        [Fact]
        public void LoginOnlineERenovacaoDoTokenDeixamAConexaoDoServicoAberta()
        {
            using (new ApiServer())
            {
                var db = new TestDb();
                Applications.Services.Usuarios.Dtos.UsuarioDto usuario;
                using (var services = new UsuarioServices(db.Connect()))
                {
                    usuario = services.FazerLogin(ApiServer.Email, ApiServer.Senha, true, true);
                    Assert.True(services.TemUsuarioNoBanco());
                }

                using (var conexao = db.Connect())
                    conexao.Execute("update Token set DataDeExpiracao = ?", DateTime.Now.AddHours(-1));
                using (var tokens = new TokenServices(db.Connect()))
                {
                    var novo = tokens.GetUltimoTokenDoUsuario(usuario.Id, true);
                    // The call with false returns the same token, so the renewed token was stored
                    // locally.
                    Assert.Equal(novo.TokenDeAcesso, tokens.GetUltimoTokenDoUsuario(usuario.Id, false).TokenDeAcesso);
                }
            }
        }
    }
}

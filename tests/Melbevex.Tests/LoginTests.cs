/*
 * Tests each login path on the simulated phone: offline login with a locally stored user, first
 * login through the stub API, the wrong-password and no-connection alerts, falling back to the
 * local database when the server is down, automatic login with "ManterConectado", logout, and
 * token renewal. Results are checked on the phone's page and messages, and on the static
 * DadosDoUsuarioLogado.
 */
using System;
using System.Linq;
using Melbevex.Applications.Services.Tokens;
using Melbevex.Domain.Entities.Tokens;
using Melbevex.Util;
using Melbevex.Views;
using Plugin.Connectivity;
using Xunit;

namespace Melbevex.Tests
{
    public class LoginTests
    {
        [Fact]
        public void OTelefoneAbreOLoginEUmUsuarioLocalEntraOffline()
        {
            using (var s = new PhoneSession(comServidor: false))
            {
                Assert.IsType<LoginPage>(s.Phone.MainPage);
                // The user exists only in the local database, so login succeeds with no server.
                s.Db.AddUsuario("local@melbevex.test", "abc123");
                var tela = s.Entrar("local@melbevex.test", "abc123");
                Assert.IsType<MainPage>(s.Phone.MainPage);
                Assert.Contains("Agendamentos", tela);
            }
        }

        [Fact]
        public void PrimeiroLoginBaixaOsDadosIniciaASincronizacaoEAbreOsAgendamentos()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar();
                Assert.IsType<MainPage>(s.Phone.MainPage);
                // A "[serviço]" message shows that background sync started after login.
                Assert.Contains(s.Phone.Messages, m => m.StartsWith("[serviço]"));
                var agendamentos = s.Pagina<ListagemDeAgendamentosPage>().ViewModel.Agendamentos;
                Assert.NotEmpty(agendamentos);
                // The agenda lists only entries from today through eight days ahead.
                Assert.All(agendamentos, a => Assert.InRange(a.DataDoAgendamento, DateTime.Today, DateTime.Today.AddDays(8)));
                Assert.NotNull(DadosDoUsuarioLogado.UsuarioDto.UltimoToken.TokenDeAcesso);
            }
        }

        [Fact]
        public void SenhaErradaOuSemConexaoNoPrimeiroLoginMostraOAlerta()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar(senha: "errada");
                Assert.Equal("Usuário ou senha inválidos.", s.Alerta);
                Assert.IsType<LoginPage>(s.Phone.MainPage);

                // The dialog is dismissed before the second attempt. With no connection and no
                // local user yet, the message changes to the first-login text.
                s.Run("responder");
                CrossConnectivity.Current.IsConnected = false;
                s.Entrar();
                Assert.StartsWith("Usuário ou senha inválidos, para o primeiro login", s.Alerta);
            }
        }

        [Fact]
        public void SegundoLoginComOServidorParadoEntraPeloBancoLocal()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar();
                // The server stops before the restart, so the second login can only match the user
                // saved by the first one.
                s.Api.Dispose();
                s.Reiniciar();
                s.Entrar();
                Assert.IsType<MainPage>(s.Phone.MainPage);
                Assert.Null(s.Alerta);
            }
        }

        [Fact]
        public void ManterConectadoEntraSozinhoERenovaOTokenVencido()
        {
            using (var s = new PhoneSession())
            {
                // The switch is turned on before login, so the session is kept across restarts.
                s.Run("alternar ManterConectado");
                s.Entrar();
                using (var conexao = s.Db.Connect())
                    conexao.Execute("update Token set DataDeExpiracao = ?", DateTime.Now.AddHours(-1));

                s.Reiniciar();
                Assert.IsType<MainPage>(s.Phone.MainPage);
                // Restarting skips the login page. The expired token is renewed, which adds a
                // second Token row instead of overwriting the first.
                Assert.True(DadosDoUsuarioLogado.UsuarioDto.UltimoToken.DataDeExpiracao > DateTime.Now);
                using (var conexao = s.Db.Connect())
                    Assert.Equal(2, conexao.Table<Token>().Count());
            }
        }

        [Fact]
        public void EsqueceuASenhaAbreAPaginaDeRecuperacao()
        {
            using (var s = new PhoneSession(comServidor: false))
            {
                s.Run("tocar Esqueceu a senha?");
                Assert.Contains("[abrir] http://app.example/#/esqueci-senha", s.Phone.Messages);
            }
        }

        [Fact]
        public void SairDeslogaEncerraEONovoInicioMostraOLogin()
        {
            using (var s = new PhoneSession())
            {
                s.Run("alternar ManterConectado");
                s.Entrar();
                s.Run("menu Sair");
                // Leaving through "Sair" closes the app, and the next start shows the login page
                // even though "ManterConectado" was on.
                Assert.True(s.Phone.Exited);

                s.Reiniciar();
                Assert.IsType<LoginPage>(s.Phone.MainPage);
            }
        }

        [Fact]
        public void TokenVencidoEhRenovadoAoSerLido()
        {
            using (var s = new PhoneSession())
            {
                s.Entrar();
                var antigo = DadosDoUsuarioLogado.UsuarioDto.UltimoToken.TokenDeAcesso;
                // Both the in-memory and the stored token are expired, so reading Token must fetch
                // a new access token.
                DadosDoUsuarioLogado.UsuarioDto.UltimoToken.DataDeExpiracao = DateTime.Now;
                using (var conexao = s.Db.Connect())
                    conexao.Execute("update Token set DataDeExpiracao = ?", DateTime.Now);
                Assert.NotEqual(antigo, DadosDoUsuarioLogado.Token);
            }
        }
    }
}

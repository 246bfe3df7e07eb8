/*
 * Drives the login screen: each time the page appears it requests permissions and tries an
 * automatic login from the locally stored user. Otherwise the button creates the local database
 * and runs a manual login on a background thread, first offline against local data and then
 * online. The shared autenticou flag makes the online attempt a no-op once any path has logged the
 * user in. A successful path stores the user in a static holder and swaps the application's
 * MainPage on the UI thread. Every alert and loading change from background work is marshalled
 * through Device.BeginInvokeOnMainThread.
 */
using System;
using System.Threading.Tasks;
using Melbevex.Applications.Services.BancoDeDados;
using Melbevex.Applications.Services.Usuarios;
using Melbevex.Applications.Services.Usuarios.Dtos;
using Melbevex.Services;
using Melbevex.ViewModels;
using Plugin.Connectivity;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Resolved from DependencyService in the constructor; every login path asks it for its own
        /// SQLiteConnection, disposed by that path's using block.
        /// </summary>
        public Util.ISQLite _conexao;

        #region ViewModel
        /// <summary>
        /// The cast holds because the constructor assigns a LoginViewModel; it would throw if
        /// BindingContext were replaced by another type.
        /// </summary>
        public LoginViewModel ViewModel => (LoginViewModel)BindingContext;
        #endregion

        public LoginPage()
        {
            try
            {
                // Must run before InicializarTabulacao, which subscribes to the Email control that
                // the XAML creates.
                InitializeComponent();
                BindingContext = new LoginViewModel();
                _conexao = DependencyService.Get<Util.ISQLite>();
                InicializarTabulacao();
            }
            catch (Exception ex)
            {
                // Setup failures are only reported, so the page can still appear with _conexao
                // left null.
                DisplayAlert("Autenticação", ex.Message, "OK");
            }
        }

        #region Sobrescrita dos eventos padrões
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The permission request completes before the auto login starts, on every appearance
            // of the page.
            using (LiberacaoViewServices liberacaoServices = new LiberacaoViewServices())
            {
                liberacaoServices.SolicitarPermissao();
            }

            AutoLogin();
        }
        #endregion

        /// <summary>
        /// Set only by LogarUsuario and never cleared, so once true both LoginOffLine and
        /// LoginOnLine return at once.
        /// </summary>
        private bool autenticou = false;

        #region Auto login
        /// <summary>
        /// Faz uma tentativa de auto login quando a tela é aberta
        /// </summary>
        private void AutoLogin()
        {
            // Loading is shown before the task starts; the finally block hides it whether a user
            // was found, none was found, or an error occurred.
            ViewModel.Loading();
            Task.Run(() =>
            {
                try
                {
                    using (UsuarioServices services = new UsuarioServices(_conexao.GetConnection()))
                    {
                        // The current connectivity state is handed to the lookup; a null result
                        // simply leaves the form for manual login.
                        UsuarioDto usuarioDto = services.GetUsuarioLogado(CrossConnectivity.Current.IsConnected);
                        if (usuarioDto != null)
                        {
                            ViewModel.Email = usuarioDto.Email;
                            ViewModel.Senha = usuarioDto.Senha;

                            // Email and Senha are copied into the ViewModel before the page is
                            // replaced.
                            LogarUsuario(usuarioDto);
                        }
                    }
                }
                catch (Exception e)
                {
                    // The Task.Run body runs off the UI thread, so the alert is posted to the main
                    // thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DisplayAlert("Autenticação", e.Message, "OK");
                    });
                }
                finally
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ViewModel.UnLoading();
                    });
                }
            });

        }
        #endregion

        #region Eventos
        private void Button_Clicked(object sender, EventArgs e)
        {
            //Cria o banco de dados
            try
            {
                // The database is created before every manual attempt; a false result is turned
                // into an exception so both failure forms show one message, and returning here
                // means Loading is never shown.
                using (BancoDeDadosServices bancoDeDadosServices = new BancoDeDadosServices(_conexao.GetConnection()))
                {
                    if (!bancoDeDadosServices.CriarDataBase())
                        throw new Exception();
                }
            }
            catch (Exception)
            {
                DisplayAlert("Autenticação", "Falha ao criar o banco de dados. Entre em contato com o administrador.", "OK");
                return;
            }

            ViewModel.Loading();

            // FazerLogin catches its own exceptions, so the task never ends faulted.
            Task.Run(() =>
            {
                FazerLogin();
            });
        }

        private void Email_Completed(object sender, EventArgs e)
        {
            Senha.Focus();
        }
        #endregion

        #region Métodos privados
        /// <summary>
        /// Efetua o login do usuario online e offline
        /// </summary>
        private void FazerLogin()
        {
            try
            {
                // Offline runs first on its own connection. Example: local credentials match,
                // LogarUsuario sets autenticou, and LoginOnLine then returns with no network call.
                using (SQLiteConnection con = _conexao.GetConnection())
                {
                    LoginOffLine(con);
                }
                using (SQLiteConnection con = _conexao.GetConnection())
                {
                    LoginOnLine(con);
                }
            }
            catch (Exception ex)
            {
                // Loading is hidden only on failure; on success the whole page is replaced.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ViewModel.UnLoading();
                });

                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Autenticação", ex.Message, "OK");
                });
            }
        }
        private void LoginOnLine(SQLiteConnection con)
        {
            if (autenticou)
                return;

            // Reaching this point means the local check did not match, so without a network there
            // is no way to validate the credentials.
            if (!CrossConnectivity.Current.IsConnected)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ViewModel.UnLoading();
                });

                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Autenticação", "Usuário ou senha inválidos, para o primeiro login é necessário ter acesso a internet.", "OK");
                });

                return;
            }

            using (UsuarioServices services = new UsuarioServices(con))
            {
                // Same call as offline plus a true argument; the ManterConectado toggle is passed
                // along on both paths.
                UsuarioDto usuarioDto = services.FazerLogin(ViewModel.Email, ViewModel.Senha, ManterConectado.IsToggled, true);

                //Caso o resultado seja null significa que o usuário ou a senha não estão corretos
                if (usuarioDto == null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ViewModel.UnLoading();
                    });

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DisplayAlert("Autenticação", "Usuário ou senha inválidos.", "OK");
                    });

                    return;
                }

                //Fazendo o startup da service de sincronização de dados
                if (usuarioDto.PrimeiroLogin)
                    DependencyService.Get<Util.IServices>().StartService();

                LogarUsuario(usuarioDto);
            }
        }

        private void LoginOffLine(SQLiteConnection con)
        {
            if (autenticou)
                return;

            using (UsuarioServices services = new UsuarioServices(con))
            {
                // A null result is not an error here; control falls through to LoginOnLine.
                UsuarioDto usuarioDto = services.FazerLogin(ViewModel.Email, ViewModel.Senha, ManterConectado.IsToggled);

                if (usuarioDto != null)
                {
                    LogarUsuario(usuarioDto);
                }
            }
        }

        /// <summary>
        /// Inicializar a tabulação na tela
        /// </summary>
        private void InicializarTabulacao()
        {
            // Completing the Email entry moves focus to the Senha field.
            this.Email.Completed += Email_Completed;
        }

        private void LogarUsuario(UsuarioDto usuarioDto)
        {
            autenticou = true;

            // The static holder makes the logged-in user reachable from later pages.
            Util.DadosDoUsuarioLogado.UsuarioDto = usuarioDto;

            // Posted to the main thread because LogarUsuario is called from background tasks.
            Device.BeginInvokeOnMainThread(() => Application.Current.MainPage = new MainPage());
        }
        #endregion
    }
}

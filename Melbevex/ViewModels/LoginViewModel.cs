/*
 * Holds the email and password typed on the login screen, with change notifications for bindings.
 * It also exposes a command that opens the password recovery page in the device browser.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Melbevex.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        public LoginViewModel()
        {
            // The command opens the reset page on a worker task; a failure to open the link is
            // shown to the user as a message.
            EsqueceuASenhaCommand = new Command
            (
                 () => Task.Run(() =>
                 {
                     // Task.Run has the command return at once, so the catch block runs on a
                     // worker thread.
                     try
                     {
                         Device.OpenUri(new Uri("http://app.example/#/esqueci-senha"));
                     }
                     catch (Exception ex)
                     {
                         // The alert is marshalled back to the main thread and comes from the
                         // platform's IMessage service through DependencyService; the exception
                         // text goes after the fixed message.
                         Device.BeginInvokeOnMainThread(() => DependencyService.Get<Util.IMessage>().LongAlert($"Não foi possível abrir a página de recuperação de senha. {ex.Message}"));
                     }
                 })
             );
        }
        private string _email;
        public string Email
        {
            get => _email;
            set
            {
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }
        private string _senha;
        public string Senha
        {
            get => _senha;
            set
            {
                _senha = value;
                OnPropertyChanged(nameof(Senha));
            }
        }
        /// <summary>
        /// The command has a public setter, so it can be swapped after construction.
        /// </summary>
        public Command EsqueceuASenhaCommand { get; set; }
    }
}

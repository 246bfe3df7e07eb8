/*
 * Wraps one run of the app on the simulated phone over a fresh TestDb folder, with the stub API
 * unless told otherwise. Reiniciar starts a new Phone over the same folder, which acts like a
 * restart that keeps the data. Run sends commands in order and returns the last screen text.
 */
using System;
using System.IO;
using System.Linq;
using Melbevex.Host;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Melbevex.Tests
{
    // The app started on the stand-in phone over a new data folder, with stubs/MelbevexApi when asked.
    public sealed class PhoneSession : IDisposable
    {
        public ApiServer Api { get; }
        public TestDb Db { get; } = new TestDb();
        public Phone Phone { get; private set; }

        public PhoneSession(bool comServidor = true)
        {
            CrossConnectivity.Current.IsConnected = true;
            if (comServidor)
                Api = new ApiServer();
            // Runs after ApiServer is built, so its URL variables are set before the app starts.
            Reiniciar();
        }

        public void Reiniciar() => Phone = Phone.Start(Db.Folder, TextWriter.Null);

        public string Run(params string[] comandos)
        {
            // With no commands, Run returns "".
            var tela = "";
            foreach (var comando in comandos)
                tela = Phone.Run(comando);
            return tela;
        }

        public string Entrar(string email = ApiServer.Email, string senha = ApiServer.Senha) =>
            Run($"digitar Email {email}", $"digitar Senha {senha}", "tocar Login");

        public T Pagina<T>() where T : Page => (T)Phone.CurrentPage;

        /// <summary>
        /// The message of the latest alert, or null when there is none.
        /// </summary>
        public string Alerta => Phone.Dialogs.OfType<AlertArguments>().LastOrDefault()?.Message;

        public void Dispose()
        {
            Phone.Exit();
            Api?.Dispose();
            CrossConnectivity.Current.IsConnected = true;
        }
    }
}

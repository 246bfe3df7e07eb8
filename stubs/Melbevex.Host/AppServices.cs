// Stand-in for the phone (the Android head can't be built here): the platform services the app resolves
// through DependencyService (interfaces in Melbevex/Util), over a data folder on this machine.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Melbevex.Applications.Services.Usuarios;
using Melbevex.Util;
using Melbevex.ViewModels;
using SQLite;

namespace Melbevex.Host
{
    /// <summary>The app's database: melbevex.db3 in the data folder, a new connection per call (services close theirs).</summary>
    public sealed class HostSQLite : ISQLite
    {
        public HostSQLite(string dataFolder) => DatabasePath = Path.Combine(Directory.CreateDirectory(dataFolder).FullName, "melbevex.db3");
        public string DatabasePath { get; }
        public SQLiteConnection GetConnection() => new SQLiteConnection(DatabasePath);
    }

    /// <summary>Toasts, printed.</summary>
    sealed class HostMessage : IMessage
    {
        readonly Action<string> log;
        public HostMessage(Action<string> log) { this.log = log; }
        public void LongAlert(string message) => log($"[toast] {message}");
        public void ShortAlert(string message) => log($"[toast] {message}");
    }

    /// <summary>Files in the data folder's "arquivos" subfolder; Sair logs the user out and ends the app.</summary>
    sealed class HostGerenciarApp : IGerenciarApp
    {
        readonly Phone phone;
        public HostGerenciarApp(Phone phone) { this.phone = phone; }

        public string FilesFolder => Path.Combine(phone.DataFolder, "arquivos");

        public string SalvarArquivo(byte[] arquivo, string nomeDoArquivoComExtensao)
        {
            Directory.CreateDirectory(FilesFolder);
            string path = Path.Combine(FilesFolder, Path.GetFileName(nomeDoArquivoComExtensao));
            File.WriteAllBytes(path, arquivo);
            return path;
        }

        public void AbrirArquivo(string nomeComExtensao, string extensao)
        {
            string path = Path.Combine(FilesFolder, Path.GetFileName(nomeComExtensao ?? ""));
            if (!File.Exists(path)) throw new FileNotFoundException($"Arquivo não encontrado: {nomeComExtensao}", path);
            phone.Log($"[arquivo aberto] {path} ({new FileInfo(path).Length} bytes)");
        }

        public void Sair()
        {
            using (var services = new UsuarioServices(phone.SQLite.GetConnection()))
                services.DeslogarUsuario();
            phone.Log("[app] usuário deslogado; o app foi encerrado");
            phone.Exit();
        }
    }

    /// <summary>The background sync service: every MELBEVEX_SYNC_SECONDS (900) it runs the app's own full sync.</summary>
    sealed class HostSyncService : IServices, IDisposable
    {
        readonly Phone phone;
        Timer timer;
        int running;

        public HostSyncService(Phone phone) { this.phone = phone; }

        public static int PeriodSeconds =>
            int.TryParse(Environment.GetEnvironmentVariable("MELBEVEX_SYNC_SECONDS"), out int s) && s > 0 ? s : 900;

        public bool IsRunning => timer != null;

        public void StartService()
        {
            var period = TimeSpan.FromSeconds(PeriodSeconds);
            timer?.Dispose();
            timer = new Timer(_ => phone.Loop.Post(__ => Tick(), null), null, period, period);
            phone.Log($"[serviço] sincronização a cada {PeriodSeconds} s iniciada");
        }

        public void StopService()
        {
            if (timer == null) return;
            timer.Dispose();
            timer = null;
            phone.Log("[serviço] sincronização parada");
        }

        /// <summary>On the main loop: starts the sync off the UI thread, as the list pages do.</summary>
        void Tick()
        {
            if (DadosDoUsuarioLogado.UsuarioDto == null || Interlocked.Exchange(ref running, 1) == 1)
                return;
            phone.Log("[serviço] sincronizando");
            Task.Run(() =>
            {
                try
                {
                    new BaseViewModel().ExecuteSincronizarCommand();
                    phone.Log("[serviço] sincronização concluída");
                }
                catch (Exception e)
                {
                    phone.Log($"[serviço] sincronização falhou: {e.Message}");
                }
                finally
                {
                    Volatile.Write(ref running, 0);
                }
            });
        }

        public void Dispose() => StopService();
    }
}

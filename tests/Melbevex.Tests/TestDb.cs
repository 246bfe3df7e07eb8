/*
 * Creates a separate SQLite database for each test: a unique temp folder whose schema is built by
 * the app's BancoDeDadosServices. AddUsuario inserts a user whose password is stored as an
 * MD5Services hash. Connect opens a new connection on every call, and callers dispose it.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Melbevex.Applications.Services.BancoDeDados;
using Melbevex.Applications.Services.Usuarios;
using Melbevex.CrossCutting.Services;
using Melbevex.Domain.Entities.Usuarios;
using SQLite;

namespace Melbevex.Tests
{
    // A real SQLite file in a new folder; AutoMapper is configured by the app's own start (App).
    public class TestDb
    {
        /// <summary>
        /// Static, so every TestDb in the process shares this account id.
        /// </summary>
        public static readonly Guid ContaId = Guid.NewGuid();
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "melbevex-tests", Guid.NewGuid().ToString("N"));
        public string File => Path.Combine(Folder, "melbevex.db3");

        public TestDb()
        {
            // Runs App's static constructor if it has not run yet; the runtime runs it at most
            // once.
            RuntimeHelpers.RunClassConstructor(typeof(App).TypeHandle);
            Directory.CreateDirectory(Folder);
            using (var banco = new BancoDeDadosServices(Connect()))
                banco.CriarDataBase();
        }

        /// <summary>
        /// Opens a new connection on each call; callers wrap it in using.
        /// </summary>
        public SQLiteConnection Connect() => new SQLiteConnection(File);

        public Usuario AddUsuario(string email, string senha)
        {
            var usuario = new Usuario { Id = Guid.NewGuid(), ContaId = ContaId, Email = email, Apelido = "Rep", DataDeCadastro = DateTime.Now };
            // The password is stored as the hash from MD5Services.Gerar, not as plain text.
            using (var md5 = new MD5Services())
                usuario.Senha = md5.Gerar(senha);
            using (var services = new UsuarioServices(Connect()))
                services.AddOrEdit(usuario);
            return usuario;
        }
    }
}

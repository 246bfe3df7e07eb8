/*
 * Keeps Usuario rows in SQLite through sqlite-net and tracks through the ManterConectado flag
 * which user stays signed in. FazerLogin matches a stored user by email and senha, and
 * GetUsuarioLogado returns the first user whose flag is set. DeslogarUsuario clears the flag on
 * every row. InsertOrUpdate carries the stored flag over onto existing users, so saving through it
 * leaves the signed-in state unchanged. Most methods share one class-wide lock.
 */
using Melbevex.Data.Generic;
using Melbevex.Domain.Entities.Usuarios;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace Melbevex.Data.Repository.Usuarios
{
    public class UsuarioRepository : IUsuarioRepository
    {
        private static object _locker = new object();
        private SQLiteConnection _connection;
        public UsuarioRepository(SQLiteConnection connection)
        {
            _connection = connection;
            if (_connection.GetTableInfo(nameof(Usuario)).Count == 0)
            {
                _connection.CreateTable<Usuario>();
            }
        }

        public void DeslogarUsuario()
        {
            // One statement resets the flag for all users. Afterwards GetUsuarioLogado returns
            // null until some row has the flag set again.
            _connection.Query<Usuario>("UPDATE Usuario SET ManterConectado=0");
        }

        public Usuario FazerLogin(string email, string senha)
        {
            lock (_locker)
            {
                return _connection.Table<Usuario>().FirstOrDefault(x => x.Email.ToUpper() == email.ToUpper() && x.Senha.ToUpper() == senha.ToUpper());
            }
        }

        public List<Usuario> GetAll(System.Guid contaId, System.Linq.Expressions.Expression<System.Func<Usuario, bool>> param = null)
        {
            lock (_locker)
            {
                // ContaId limits the rows to one account first; a null param then matches every
                // user of that account.
                return _connection.Table<Usuario>().Where(x => x.ContaId == contaId).Where(param ?? (x => true)).ToList();
            }
        }

        public Usuario GetById(System.Guid usuarioId)
        {
            lock (_locker)
            {
                return _connection.Table<Usuario>().Where(x => x.Id == usuarioId).FirstOrDefault();
            }
        }

        public Usuario GetUsuarioLogado()
        {
            lock (_locker)
            {
                return _connection.Table<Usuario>().FirstOrDefault(x => x.ManterConectado == true);
            }
        }

        public bool Insert(Usuario entity)
        {
            lock (_locker)
            {
                return _connection.Insert(entity) != -1;
            }
        }

        public bool InsertOrUpdate(Usuario entity)
        {
            lock (_locker)
            {
                if (_connection.Table<Usuario>().Any(x => x.Id == entity.Id))
                {
                    // GetById takes the same lock again. This is allowed because a C# lock can be
                    // re-entered by the thread that already holds it.
                    var usuario = GetById(entity.Id);
                    // Copying the stored ManterConectado onto the incoming entity keeps the
                    // database's signed-in state, whatever value the caller's object carried.
                    entity.SetManterConectado(usuario.ManterConectado);

                    return _connection.Update(entity) != -1;
                }
                else
                {
                    return _connection.Insert(entity) != -1;
                }
            }
        }

        public bool Remove(Usuario entity)
        {
            lock (_locker)
            {
                return _connection.Delete(entity) != -1;
            }
        }

        public bool RemoveAll(List<Usuario> entities)
        {
            lock (_locker)
            {
                foreach (var item in entities)
                {
                    if (_connection.Delete(item) == -1)
                        return false;
                }
            }

            return true;
        }
        public bool TemUsuarioNoBanco()
        {
            return _connection.Table<Usuario>().Count() > 0;
        }

        public bool Update(Usuario entity)
        {
            lock (_locker)
            {
                return _connection.Update(entity) != -1;
            }
        }
    }
}

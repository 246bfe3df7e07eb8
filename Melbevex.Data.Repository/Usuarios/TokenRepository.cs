/*
 * Stores Token rows in SQLite via sqlite-net, creating the table on first use, and every method
 * runs under a lock shared by all TokenRepository instances. Besides the plain reads and writes,
 * it can find a user's newest token by creation date and can empty the whole table. InsertOrUpdate
 * chooses between Update and Insert by first checking for an existing Id. Both steps run inside
 * the one lock, so no other call of this class can run between them.
 */
using Melbevex.Domain.Entities.Tokens;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace Melbevex.Data.Repository.Usuarios
{
    public class TokenRepository : ITokenRepository
    {
        private static object _locker = new object();
        public SQLiteConnection _connection;
        public TokenRepository(SQLiteConnection connection)
        {
            _connection = connection;
            if (_connection.GetTableInfo(nameof(Token)).Count == 0)
            {
                _connection.CreateTable<Token>();
            }
        }

        public List<Token> GetAll(System.Guid usuarioId, System.Linq.Expressions.Expression<System.Func<Token, bool>> param = null)
        {
            lock (_locker)
            {
                return _connection.Table<Token>().Where(param ?? (x => true)).ToList();
            }
        }

        public Token GetById(System.Guid tokenId)
        {
            lock (_locker)
            {
                return _connection.Table<Token>().Where(x => x.Id == tokenId).FirstOrDefault();
            }
        }

        public bool Insert(Token entity)
        {
            lock (_locker)
            {
                return _connection.Insert(entity) != -1;
            }
        }

        public bool InsertOrUpdate(Token entity)
        {
            lock (_locker)
            {
                // An Update on a missing row would change nothing, so the Id is checked first and
                // an absent token is inserted instead.
                if (_connection.Table<Token>().Any(x => x.Id == entity.Id))
                {
                    return _connection.Update(entity) != -1;
                }
                else
                {
                    return _connection.Insert(entity) != -1;
                }
            }
        }
        public bool Remove(Token entity)
        {
            lock (_locker)
            {
                return _connection.Delete(entity) != -1;
            }
        }

        public Token GetUltimoToknDoUsuario(System.Guid usuarioId)
        {
            lock (_locker)
            {
                // Returns the user's newest token by DataDeCriacao, or null if the user has none.
                return _connection.Table<Token>().Where(x => x.UsuarioId == usuarioId).OrderByDescending(x => x.DataDeCriacao).FirstOrDefault();
            }
        }

        public bool RemoveAll()
        {
            lock (_locker)
            {
                // Removes the tokens of every user, not just one user's tokens.
                return _connection.DeleteAll<Token>() != -1;
            }
        }

        public bool RemoveAll(List<Token> entities)
        {
            lock (_locker)
            {
                // Deletes run one at a time without a transaction. The first -1 ends the loop with
                // false, rows already deleted stay deleted, and an empty list returns true.
                foreach (var item in entities)
                {
                    if (_connection.Delete(item) == -1)
                        return false;
                }
            }

            return true;
        }

        public bool Update(Token entity)
        {
            lock (_locker)
            {
                return _connection.Update(entity) != -1;
            }
        }
    }
}

/*
 * Persists TipoDeObservacao rows in a SQLite table through sqlite-net and creates the table on
 * first construction. Every method waits on one lock shared by all instances of the class. Reads
 * come in two forms: a list of every row, and a filtered list that always drops rows marked
 * Excluido. Writes insert, replace by primary key, update or delete rows, and the list form of
 * InsertOrUpdate also writes related children through SQLiteNetExtensions.
 */
using Melbevex.Domain.Entities.TipoDeObservacoes;
using SQLite;
using SQLiteNetExtensions.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Melbevex.Data.Repository.Usuarios
{
    public class TipoDeObservacaoRepository : ITipoDeObservacaoRepository
    {
        /// <summary>
        /// The field is static, so instances built on different connections still take turns. Each
        /// repository class declares its own _locker, so this lock does not block the other
        /// repositories.
        /// </summary>
        private static object _locker = new object();
        public SQLiteConnection _connection;
        public TipoDeObservacaoRepository(SQLiteConnection connection)
        {
            _connection = connection;
            // An empty column list means the table does not exist yet. An existing table is left
            // as it is.
            if (_connection.GetTableInfo(nameof(TipoDeObservacao)).Count == 0)
            {
                _connection.CreateTable<TipoDeObservacao>();
            }
        }

        public List<TipoDeObservacao> GetAll()
        {
            lock (_locker)
            {
                return _connection.Table<TipoDeObservacao>().ToList();
            }
        }

        public List<TipoDeObservacao> GetAll(System.Guid usuarioId, System.Linq.Expressions.Expression<System.Func<TipoDeObservacao, bool>> param = null)
        {
            lock (_locker)
            {
                // The Excluido filter is added after the caller's predicate, so flagged rows stay
                // hidden even when param is given. A null param matches every row.
                return _connection.Table<TipoDeObservacao>().Where(param ?? (x => true)).Where(x => x.Excluido == false).ToList();
            }
        }

        public TipoDeObservacao GetById(System.Guid tipoDeObservacaoId)
        {
            lock (_locker)
            {
                return _connection.Table<TipoDeObservacao>().Where(x => x.Id == tipoDeObservacaoId).FirstOrDefault();
            }
        }

        public bool Insert(TipoDeObservacao entity)
        {
            lock (_locker)
            {
                return _connection.Insert(entity) != -1;
            }
        }

        public bool InsertOrUpdate(TipoDeObservacao entity)
        {
            lock (_locker)
            {
                return _connection.InsertOrReplace(entity) != -1;
            }
        }

        public void InsertOrUpdate(List<TipoDeObservacao> entity)
        {
            lock (_locker)
            {
                // Unlike the single-entity form, this also writes related child entities through
                // SQLiteNetExtensions and returns no success value.
                _connection.InsertOrReplaceAllWithChildren(entity);
            }
        }

        public bool Remove(TipoDeObservacao entity)
        {
            lock (_locker)
            {
                return _connection.Delete(entity) != -1;
            }
        }

        public bool RemoveAll(List<TipoDeObservacao> entities)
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

        public bool Update(TipoDeObservacao entity)
        {
            lock (_locker)
            {
                return _connection.Update(entity) != -1;
            }
        }
    }
}

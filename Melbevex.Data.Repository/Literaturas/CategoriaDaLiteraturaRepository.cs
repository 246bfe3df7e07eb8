/*
 * Stores literature categories in a SQLite table, which the constructor creates when missing.
 * Per-user reads go through the literature table and return only categories that the user's
 * literatures reference. Writes and lookups by Id serialize on a static lock, but GetAll does not
 * take it. Each write reports success as any result other than -1.
 */
using Melbevex.Data.Generic;
using Melbevex.Domain.Entities.CategoriasDasLiteraturas;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SQLite;
using SQLiteNetExtensions.Extensions;

namespace Melbevex.Data.Repository.Literaturas
{
    public class CategoriaDaLiteraturaRepository : ICategoriaDaLiteraturaRepository, IBaseRepository<CategoriaDaLiteratura>
    {
        private SQLiteConnection _connection;
        public CategoriaDaLiteraturaRepository(SQLiteConnection connection)
        {
            _connection = connection;
            // GetTableInfo lists the table's columns, so zero columns means the table does not
            // exist yet.
            if (_connection.GetTableInfo(nameof(CategoriaDaLiteratura)).Count == 0)
            {
                _connection.CreateTable<CategoriaDaLiteratura>();
            }
        }

        /// <summary>
        /// Example: a user whose literatures sit in categories A, A and none yields ids [A], so
        /// only category A is returned, then narrowed by param and sorted by Nome.
        /// </summary>
        public List<CategoriaDaLiteratura> GetAll(Guid usuarioId, Expression<Func<CategoriaDaLiteratura, bool>> param = null)
        {
            var literaturasDoUsuario = _connection.Table<Domain.Entities.Literaturas.Literatura>().Where(x => x.UsuarioId == usuarioId).ToList();
            var idsDasCategorias = literaturasDoUsuario.Where(x => x.CategoriaDaLiteraturaId != null).Where(x => x.UsuarioId == usuarioId).Select(x => x.CategoriaDaLiteraturaId.Value).Distinct().ToList();

            var consulta = _connection.Table<CategoriaDaLiteratura>().Where(x => idsDasCategorias.Contains(x.Id));
            if (param != null)
            {
                consulta = consulta.Where(param);
            }
            return consulta.OrderBy(x => x.Nome).ToList();
        }

        public CategoriaDaLiteratura GetById(Guid id)
        {
            lock (_locker)
            {
                return _connection.Table<CategoriaDaLiteratura>().FirstOrDefault(x => x.Id == id);
            }
        }

        public bool Insert(CategoriaDaLiteratura entity)
        {
            lock (_locker)
            {
                return _connection.Insert(entity) != -1;
            }
        }

        public bool InsertOrUpdate(CategoriaDaLiteratura entity)
        {
            lock (_locker)
            {
                // Existence is checked by Id, so a known row is updated and an unknown one
                // inserted, with both steps under the same lock.
                if (_connection.Table<CategoriaDaLiteratura>().Any(x => x.Id == entity.Id))
                {
                    return _connection.Update(entity) != -1;
                }
                else
                {
                    return _connection.Insert(entity) != -1;
                }
            }
        }

        public void InsertOrUpdate(List<CategoriaDaLiteratura> entity)
        {
            lock (_locker)
            {
                // Inserts or replaces the whole list, and false stops the operation from cascading
                // into related objects.
                _connection.InsertOrReplaceAllWithChildren(entity, false);
            }
        }

        public bool Remove(CategoriaDaLiteratura entity)
        {
            lock (_locker)
            {
                return _connection.Table<CategoriaDaLiteratura>().Delete(x => x.Id == entity.Id) != -1;
            }
        }

        public bool RemoveAll()
        {
            lock (_locker)
            {
                return _connection.DeleteAll<CategoriaDaLiteratura>() != -1;
            }
        }

        public bool RemoveAll(List<CategoriaDaLiteratura> entities)
        {
            lock (_locker)
            {
                // Deletes one entity at a time and stops at the first -1, leaving earlier
                // deletions in place; an empty list returns true.
                foreach (var entity in entities)
                {
                    if (_connection.Delete(entity) == -1)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool Update(CategoriaDaLiteratura entity)
        {
            lock (_locker)
            {
                return _connection.Update(entity) != -1;
            }
        }

        /// <summary>
        /// Static, so it serializes every instance of this repository, but not the literature
        /// repository, which has its own lock.
        /// </summary>
        private static object _locker = new object();
    }
}

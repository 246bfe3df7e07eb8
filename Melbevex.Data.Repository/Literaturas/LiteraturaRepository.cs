/*
 * Reads and writes user literatures in a SQLite table, which is created on construction when
 * missing. The listing methods share one selection rule: categoriaId picks a base filter on the
 * user's rows that the database evaluates, and the caller's expression is then applied as a
 * further filter. CountAll runs both filters in the query, while GetAll and GetAllPaginado first
 * load rows with their children and then filter in memory. Single-row reads and writes lock a
 * static object private to this class; the listing and counting methods do not.
 */
using Melbevex.CrossCutting.Constantes;
using Melbevex.Data.Generic;
using Melbevex.Domain.Entities.Literaturas;
using SQLite;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Melbevex.Data.Repository.Literaturas
{
    public class LiteraturaRepository : ILiteraturaRepository, IBaseRepository<Literatura>
    {
        private static object _locker = new object();
        private SQLiteConnection _connection;
        public LiteraturaRepository(SQLiteConnection connection)
        {
            _connection = connection;
            if (_connection.GetTableInfo(nameof(Literatura)).Count == 0)
            {
                _connection.CreateTable<Literatura>();
            }
        }

        public int CountAll(Guid usuarioId, Expression<Func<Literatura, bool>> param = null, Guid? categoriaId = null)
        {
            // The caller-supplied param narrows the rows chosen by categoriaId. A real category
            // id filters by that category; FakeCategoriaObrigatorios selects the user's mandatory
            // documents; null or Guid.Empty selects documents with no category.
            var filtro = param ?? (x => true);
            if (categoriaId != null && categoriaId != MelbevexConstants.FakeCategoriaObrigatorios && categoriaId != Guid.Empty)
            {
                param = x => x.UsuarioId == usuarioId && x.CategoriaDaLiteraturaId == categoriaId.Value;
            }
            else if (categoriaId != null && categoriaId == MelbevexConstants.FakeCategoriaObrigatorios)
            {
                param = x => x.UsuarioId == usuarioId && x.Obrigatoria;
            }
            else
            {
                param = x => x.UsuarioId == usuarioId && x.CategoriaDaLiteraturaId == null;
            }
            return _connection.Table<Literatura>().Where(param).Where(filtro).Count();
        }

        public List<Literatura> GetAll(Guid usuarioId, Expression<Func<Literatura, bool>> param = null, Guid? categoriaId = null)
        {
            var filtro = param ?? (x => true);
            if (categoriaId != null && categoriaId != MelbevexConstants.FakeCategoriaObrigatorios && categoriaId != Guid.Empty)
            {
                param = x => x.UsuarioId == usuarioId && x.CategoriaDaLiteraturaId == categoriaId.Value;
            }
            else if (categoriaId != null && categoriaId == MelbevexConstants.FakeCategoriaObrigatorios)
            {
                param = x => x.UsuarioId == usuarioId && x.Obrigatoria;
            }
            else
            {
                param = x => x.UsuarioId == usuarioId && x.CategoriaDaLiteraturaId == null;
            }
            // The category filter goes to GetAllWithChildren, which loads related objects; the
            // compiled caller filter then runs over the loaded list.
            return _connection.GetAllWithChildren(param).Where(filtro.Compile()).ToList();
        }

        public List<Literatura> GetAll(Guid usuarioId, Expression<Func<Literatura, bool>> param = null)
        {
            // Passing null as categoriaId means this overload returns only the user's documents
            // that have no category.
            return GetAll(usuarioId, param, categoriaId: null);
        }

        public List<Literatura> GetAllPaginado(Guid usuarioId, Expression<Func<Literatura, bool>> param = null, Guid? categoriaId = null, int page = 0, int pageSize = 0)
        {
            var filtro = param ?? (x => true);
            if (categoriaId != null && categoriaId != MelbevexConstants.FakeCategoriaObrigatorios && categoriaId != Guid.Empty)
            {
                param = x => x.UsuarioId == usuarioId && x.CategoriaDaLiteraturaId == categoriaId.Value;
            }
            else if (categoriaId != null && categoriaId == MelbevexConstants.FakeCategoriaObrigatorios)
            {
                param = x => x.UsuarioId == usuarioId && x.Obrigatoria;
            }
            else
            {
                param = x => x.UsuarioId == usuarioId && x.CategoriaDaLiteraturaId == null;
            }
            // Paging is applied to the filtered rows before sorting: page 2 with pageSize 10 skips
            // 20 rows and takes the next 10, then orders those by Nome; pageSize 0, the default,
            // yields an empty list. Each row is copied into a new Literatura with the extension
            // lowercased, so "PDF" becomes "pdf".
            return _connection.GetAllWithChildren(param).Where(filtro.Compile()).Skip(page * pageSize).Take(pageSize).OrderBy(x => x.Nome).Select(s => new Literatura(s.Id, s.UsuarioId, s.CaminhoDaLiteratura, s.NomeComExtensao, s.Extensao.ToLower(), s.ContaId, s.DataDeCadastro, s.Sync, s.Nome, s.CategoriaDaLiteraturaId, s.Obrigatoria, s.Hash)).ToList();
        }

        public Literatura GetById(Guid literaturaId)
        {
            lock (_locker)
            {
                return _connection.Table<Literatura>().Where(x => x.Id == literaturaId).FirstOrDefault();
            }
        }

        public List<Literatura> GetLiteraturasDoUsuario(Guid usuarioId)
        {
            lock (_locker)
            {
                // Unlike GetAll, this returns every literature of the user across all categories,
                // with children loaded.
                return _connection.GetAllWithChildren<Literatura>(x => x.UsuarioId == usuarioId);
            }
        }

        public bool Insert(Literatura entity)
        {
            lock (_locker)
            {
                return _connection.Insert(entity) != -1;
            }
        }

        public bool InsertOrUpdate(Literatura entity)
        {
            lock (_locker)
            {
                // Updates when a row with this Id exists and inserts otherwise, with both steps
                // inside the lock.
                if (_connection.Table<Literatura>().Any(x => x.Id == entity.Id))
                {
                    return _connection.Update(entity) != -1;
                }
                else
                {
                    _connection.Table<Literatura>().ToList();
                    return _connection.Insert(entity) != -1;
                }
            }
        }

        public bool Remove(Literatura entity)
        {
            lock (_locker)
            {
                // Deletes by Id, so only the key of the entity matters.
                return _connection.Table<Literatura>().Delete(x => x.Id == entity.Id) != -1;
            }
        }

        public bool RemoveAll()
        {
            lock (_locker)
            {
                return _connection.DeleteAll<Literatura>() != -1;
            }
        }

        public bool RemoveAll(List<Literatura> entities)
        {
            lock (_locker)
            {
                foreach (var entity in entities)
                {
                    // Stops at the first -1 and returns false, keeping deletions already done; an
                    // empty list returns true.
                    if (_connection.Delete(entity) == -1)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool Update(Literatura entity)
        {
            lock (_locker)
            {
                return _connection.Update(entity) != -1;
            }
        }
    }
}

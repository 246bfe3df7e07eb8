/*
 * Stores Visita rows in SQLite via sqlite-net and serves visit lists, counts and pages. When no
 * filter is passed, queries default to the given user's visits, and they load related children
 * such as Prescritor through SQLiteNetExtensions. The optional prescriber-name search, the
 * ordering and the paging are then applied in memory. GetAllDataSync returns a user's visits whose
 * Sync is true, and SetStatusSincronizado sets Sync to 0 for the given Ids, which drops them from
 * that list.
 */
using Melbevex.Data.Generic;
using Melbevex.Domain.Entities.Visitas;
using SQLite;
using SQLiteNetExtensions.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Melbevex.Data.Repository.Visitas
{
    public class VisitaRepository : IVisitaRepository
    {
        private static object _locker = new object();
        private SQLiteConnection _connection;
        public VisitaRepository(SQLiteConnection connection)
        {
            _connection = connection;
            if (_connection.GetTableInfo(nameof(Visita)).Count == 0)
            {
                _connection.CreateTable<Visita>();
            }
        }

        public int CountAll(System.Linq.Expressions.Expression<System.Func<Visita, bool>> param = null, string nomeDoPrescritor = null)
        {
            // Unlike GetAll, a null param here is not narrowed to a user, so every visit is loaded
            // and counted. This method also takes no lock.
            var list = _connection.GetAllWithChildren(param);
            if (!string.IsNullOrWhiteSpace(nomeDoPrescritor))
            {
                // The search is a case-insensitive substring match, so "ab" matches a prescriber
                // named "Abc". When a search term is given, visits with no Prescritor or no Nome
                // are dropped.
                list = list.Where(x => x.Prescritor != null && x.Prescritor.Nome != null && x.Prescritor.Nome.ToLower().Contains(nomeDoPrescritor.ToLower())).ToList();
            }

            return list.Count;
        }

        public List<Visita> GetAll(System.Guid usuarioId, System.Linq.Expressions.Expression<System.Func<Visita, bool>> param = null)
        {
            // The null third argument binds to the string overload. The result is the same
            // ordered, user-scoped list with no name search.
            return GetAll(usuarioId, param, null);
        }

        public List<Visita> GetAll(System.Guid usuarioId, System.Linq.Expressions.Expression<System.Func<Visita, bool>> param = null, string nomeDoPrescritor = null)
        {
            lock (_locker)
            {
                if (param == null)
                {
                    param = (x) => x.UsuarioId == usuarioId;
                }
                var list = _connection.GetAllWithChildren(param);
                if (!string.IsNullOrWhiteSpace(nomeDoPrescritor))
                {
                    list = list.Where(x => x.Prescritor != null && x.Prescritor.Nome != null && x.Prescritor.Nome.ToLower().Contains(nomeDoPrescritor.ToLower())).ToList();
                }

                // Sorting by DataDaVisita and then by Sync puts, among visits with equal dates,
                // those with Sync false before those with Sync true.
                return list.OrderBy(x => x.DataDaVisita).ThenBy(x => x.Sync).ToList();
            }
        }

        public List<Visita> GetAllWithChildrens(System.Guid usuarioId, System.Linq.Expressions.Expression<System.Func<Visita, bool>> param = null, string nomeDoPrescritor = null, int page = 0, int pageSize = 0)
        {
            lock (_locker)
            {
                if (param == null)
                {
                    param = (x) => x.UsuarioId == usuarioId;
                }

                if (!string.IsNullOrWhiteSpace(nomeDoPrescritor))
                {
                    // Paging is zero-based and comes after the name filter and the sort. Page 2
                    // with pageSize 10 skips 20 visits and returns visits 21 to 30, while the
                    // default pageSize of 0 returns an empty list.
                    return _connection.GetAllWithChildren(param).Where(x => x.Prescritor != null && x.Prescritor.Nome != null && x.Prescritor.Nome.ToLower().Contains(nomeDoPrescritor.ToLower())).OrderBy(x => x.DataDaVisita).ThenBy(x => x.Sync).Skip(page * pageSize).Take(pageSize).ToList();
                }
                else
                {
                    return _connection.GetAllWithChildren(param).OrderBy(x => x.DataDaVisita).ThenBy(x => x.Sync).Skip(page * pageSize).Take(pageSize).ToList();
                }
            }
        }

        public Visita GetById(System.Guid visitaId)
        {
            lock (_locker)
            {
                return _connection.Table<Visita>().Where(x => x.Id == visitaId).FirstOrDefault();
            }
        }

        public List<Visita> GetUltimasVisitas(System.Guid usuarioId, System.Guid prescritorId, int quantidade)
        {
            // Returns at most quantidade visits for that user and prescriber, newest first by
            // DataDaVisita. This read takes no lock.
            return _connection.GetAllWithChildren<Visita>(x => x.UsuarioId == usuarioId && x.PrescritorId == prescritorId).OrderByDescending(x => x.DataDaVisita).Take(quantidade).ToList();
        }

        public bool Insert(Visita entity)
        {
            lock (_locker)
            {
                return _connection.Insert(entity) != -1;
            }
        }

        public List<Visita> GetAllDataSync(System.Guid usuarioId)
        {
            // Every selected row has Sync true, so in effect the list is ordered by DataDaVisita
            // alone.
            return _connection.Table<Visita>().Where(x => x.UsuarioId == usuarioId && x.Sync == true).OrderBy(x => x.Sync).ThenBy(x => x.DataDaVisita).ToList();
        }

        public bool InsertOrUpdate(Visita entity)
        {
            lock (_locker)
            {
                // SQLite's INSERT OR REPLACE is keyed on the table's primary key, so a row with
                // the same key is replaced whole.
                return _connection.InsertOrReplace(entity) != -1;
            }
        }

        public void InsertOrUpdate(List<Visita> entity)
        {
            lock (_locker)
            {
                foreach (var item in entity)
                {
                    InsertOrUpdate(item);
                }
            }
        }

        public bool Remove(Visita entity)
        {
            lock (_locker)
            {
                return _connection.Delete(entity) != -1;
            }
        }

        public bool RemoveAll()
        {
            lock (_locker)
            {
                return _connection.DeleteAll<Visita>() != -1;
            }
        }

        public bool RemoveAll(List<Visita> entities)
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

        public void SetStatusSincronizado(List<System.Guid> list)
        {
            // Each Guid is wrapped in single quotes and the results are joined with commas, so two
            // Ids give an IN clause of two quoted strings. The statement runs without the lock.
            _connection.Execute($"UPDATE Visita SET Sync=0 WHERE Id IN ({string.Join(",", list.Select(x => "'" + x.ToString() + "'"))})");
        }

        public bool Update(Visita entity)
        {
            lock (_locker)
            {
                return _connection.Update(entity) != -1;
            }
        }

        public Visita GetUltimaVisita(System.Guid prescridorId)
        {
            // Returns the latest visit by DataDaVisita for that prescriber across all users, or
            // null if it has none.
            return _connection.Table<Visita>().OrderByDescending(o => o.DataDaVisita).FirstOrDefault(x => x.PrescritorId == prescridorId);
        }
    }
}

/*
 * Stores Agendamento records in a SQLite table through sqlite-net and SQLiteNetExtensions, and
 * creates the table on construction if it is missing. The list reads load each record with its
 * children, so the Prescritor name filter runs in memory after the query. GetAll and
 * GetAllWithChildrens fall back to the caller's UsuarioId when no predicate is given, and they
 * sort by Sync and then DataDoAgendamento. GetAllDataSync returns a user's records that have Sync
 * set, and SetStatusSincronizado clears Sync for the given ids. Most calls serialize on one static
 * lock that all instances share.
 */
using Melbevex.Data.Repository.Agendamentos;
using Melbevex.Domain.Entities.Agendamentos;
using SQLite;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Melbevex.Domain.Entities.Visitas;
using Melbevex.Domain.Entities.Prescritores;

namespace Melbevex.Data.Repository.Agendamentos
{
    public class AgendamentoRepository : IAgendamentoRepository
    {
        SQLiteConnection _connection;
        /// <summary>
        /// Static, so every repository instance shares one lock; Monitor locks are reentrant, which
        /// lets the list overload of InsertOrUpdate call the single-item overload while it already
        /// holds the lock.
        /// </summary>
        private static object _locker = new object();
        public AgendamentoRepository(SQLiteConnection connection)
        {
            _connection = connection;

            // An empty column list from GetTableInfo means the table is absent, so it is created
            // here before any other method runs.
            if (_connection.GetTableInfo("Agendamento").Count == 0)
                _connection.CreateTable<Agendamento>();
        }

        /// <summary>
        /// Takes no lock and passes param as given, so a null param is not narrowed to one user as
        /// it is in GetAll.
        /// </summary>
        public int CountAll(Expression<Func<Agendamento, bool>> param = null, string prescritor = null)
        {
            var query = _connection.GetAllWithChildren<Agendamento>(param, false);
            // Case-insensitive substring match on the loaded Prescritor name, e.g. "ana" matches
            // "Mariana"; records with no Prescritor or no name are dropped.
            if (!string.IsNullOrWhiteSpace(prescritor))
                query = query.Where(x => x.Prescritor != null && x.Prescritor.Nome != null && x.Prescritor.Nome.ToLower().Contains(prescritor.ToLower())).ToList();

            return query.Count;
        }

        public List<Agendamento> GetAll(Guid usuarioId, Expression<Func<Agendamento, bool>> param = null, string prescritor = null)
        {
            List<Agendamento> query = new List<Agendamento>();
            lock (_locker)
            {
                // The user filter applies only when no predicate is given; a caller-supplied
                // predicate replaces it, and usuarioId is then ignored.
                if (param == null)
                    param = x => x.UsuarioId == usuarioId;

                query = _connection.GetAllWithChildren<Agendamento>(param, false);
                if (!string.IsNullOrWhiteSpace(prescritor))
                    query = query.Where(x => x.Prescritor != null && x.Prescritor.Nome != null && x.Prescritor.Nome.ToLower().Contains(prescritor.ToLower())).ToList();
            }

            // False sorts before true, so records with Sync cleared come first, and each group is
            // in date order.
            query = query.OrderBy(x => x.Sync).ThenBy(x => x.DataDoAgendamento).ToList();
            return query;
        }

        public List<Agendamento> GetAll(Guid usuarioId, Expression<Func<Agendamento, bool>> param = null)
            => GetAll(usuarioId, param, null);

        public List<Agendamento> GetAllWithChildrens(Guid usuarioId, Expression<Func<Agendamento, bool>> param = null, string prescritor = null, int page = 0, int pageSize = 0)
        {
            List<Agendamento> query = new List<Agendamento>();
            lock (_locker)
            {
                if (param == null)
                    param = x => x.UsuarioId == usuarioId;

                query = _connection.GetAllWithChildren<Agendamento>(param, false);
                if (!string.IsNullOrWhiteSpace(prescritor))
                    query = query.Where(x => x.Prescritor != null && x.Prescritor.Nome != null && x.Prescritor.Nome.ToLower().Contains(prescritor.ToLower())).ToList();

                // The page is cut from the sorted list. page is a zero-based page index, for example
                // page 2 and pageSize 10 give records 21 to 30. A pageSize of 0 always returns an
                // empty list.
                query = query.OrderBy(x => x.Sync).ThenBy(x => x.DataDoAgendamento).Skip(page * pageSize).Take(pageSize).ToList();
            }

            return query;
        }

        public Agendamento GetById(Guid agendamentoId)
        {
            lock (_locker)
            {
                // Returns null when no row has that Id, and children are not loaded here.
                return _connection.Table<Agendamento>()
                    .Where(x => x.Id == agendamentoId)
                    .FirstOrDefault();
            }
        }

        public bool Insert(Agendamento entity)
        {
            lock (_locker)
            {
                return _connection.Insert(entity) != -1;
            }
        }

        public bool InsertOrUpdate(Agendamento entity)
        {
            lock (_locker)
            {
                // InsertOrReplace overwrites an existing row with the same primary key instead of
                // failing on it.
                return _connection.InsertOrReplace(entity) != -1;
            }
        }

        public void InsertOrUpdate(List<Agendamento> entity)
        {
            lock (_locker)
            {
                foreach(var x in entity)
                {
                    InsertOrUpdate(x);
                }
            }
        }

        /// <summary>
        /// Reads the table directly, so children are not loaded, and returns only rows whose Sync
        /// is set, which are the rows SetStatusSincronizado later clears.
        /// </summary>
        public List<Agendamento> GetAllDataSync(Guid usuarioId)
        {
            return _connection.Table<Agendamento>()
                .Where(x => x.UsuarioId == usuarioId && x.Sync)
                .OrderBy(x => x.Sync)
                .ThenBy(x => x.DataDoAgendamento).ToList();
        }

        public bool Remove(Agendamento entity)
        {
            lock (_locker)
            {
                return _connection.Delete(entity) != -1;
            }
        }

        public bool RemoveAll(List<Agendamento> entities)
        {
            lock (_locker)
            {
                // Stops at the first delete that returns -1 and returns false, and rows deleted
                // before it stay deleted; an empty list returns true.
                foreach (var entity in entities)
                {
                    if (_connection.Delete(entity) == -1)
                        return false;
                }
            }

            return true;
        }

        public void SetStatusSincronizado(List<Guid> list)
        {
            // One placeholder per id, so three ids yield IN(?,?,?), with the ids bound in the same
            // order.
            var placeholders = list.Select(x => "?");

            // Ids are bound as strings to match how they are stored, under the shared lock like
            // the other writes.
            lock (_locker)
            {
                _connection.Execute(
                $@"UPDATE Agendamento SET Sync=0 WHERE Id IN({string.Join(",", placeholders)}) ",
                list.Select(x => (object)x.ToString()).ToArray());
            }
        }

        public bool Update(Agendamento entity)
        {
            lock (_locker)
            {
                return _connection.Update(entity) != -1;
            }
        }
    }
}

/*
 * Keeps Conta rows in SQLite via sqlite-net. The constructor creates the Conta table only when
 * GetTableInfo returns no columns. Each method runs its connection calls inside a lock on a static
 * object shared by every instance of this class. Writes report success as a bool that is false
 * only when the connection returns -1.
 */
using Melbevex.Domain.Entities.Contas;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Melbevex.Data.Repository.Contas
{
    public class ContaRepository : IContaRepository
    {
        private static object _locker = new object();
        private SQLiteConnection _connection;
        public ContaRepository(SQLiteConnection connection)
        {
            _connection = connection;

            var info = _connection.GetTableInfo("Conta");

            if (info.Count == 0)
            {
                _connection.CreateTable<Conta>();
            }
        }

        public List<Conta> GetAll(Guid usuarioId, Expression<Func<Conta, bool>> param = null)
        {
            lock (_locker)
            {
                // Returns all Conta rows; no filter is applied.
                return _connection.Table<Conta>().ToList();
            }
        }

        public Conta GetById(Guid contaId)
        {
            lock (_locker)
            {
                // Null when no Conta has this Id.
                return _connection.Table<Conta>().Where(x => x.Id == contaId).FirstOrDefault();
            }
        }

        public bool Insert(Conta entity)
        {
            lock (_locker)
            {
                return _connection.Insert(entity) != -1;
            }
        }

        public bool InsertOrUpdate(Conta entity)
        {
            lock (_locker)
            {
                // Replaces any stored row with the same primary key, otherwise inserts a new one.
                return _connection.InsertOrReplace(entity) != -1;
            }
        }
        public bool Remove(Conta entity)
        {
            lock (_locker)
            {
                return _connection.Delete<Conta>(entity) != -1;
            }
        }

        public bool RemoveAll()
        {
            lock (_locker)
            {
                return _connection.DeleteAll<Conta>() != -1;
            }
        }

        public bool RemoveAll(List<Conta> entities)
        {
            lock (_locker)
            {
                // Stops at the first -1 and returns false, keeping the deletions already done. An
                // empty list returns true.
                foreach (var item in entities)
                {
                    var result = _connection.Delete<Conta>(item);
                    if (result == -1)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
        public bool Update(Conta entity)
        {
            lock (_locker)
            {
                return _connection.Update(entity) != -1;
            }
        }
    }
}

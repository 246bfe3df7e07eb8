/*
 * Reads and writes Telefone rows in SQLite through sqlite-net, creating the Telefone table in the
 * constructor when GetTableInfo returns no columns. Each method runs inside a lock on a static
 * object shared by every instance of this class.
 */
using Melbevex.Domain.Entities.Prescritores;
using Melbevex.Domain.Entities.Telefones;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Melbevex.Data.Repository.Telefones
{
    public partial class TelefoneRepository : ITelefoneRepository
    {
        private static object _locker = new object();

        private SQLiteConnection _connection;

        public TelefoneRepository(SQLiteConnection connection)
        {
            _connection = connection;

            var info = _connection.GetTableInfo("Telefone");

            if (info.Count == 0)
            {
                _connection.CreateTable<Telefone>();
            }
        }
                

        public List<Telefone> GetAll(Expression<Func<Telefone, bool>> param = null)
        {
            lock (_locker)
            {
                // Without a filter every phone is returned.
                return _connection.Table<Telefone>().Where(param ?? (x => true)).ToList();
            }
        }

        public Telefone GetById(Guid chave)
        {
            lock (_locker)
            {
                // Null when no phone has this key.
                return _connection.Table<Telefone>().FirstOrDefault(x => x.Id == chave);
            }
        }

        public bool InsertOrUpdate(Telefone entity)
        {
            lock (_locker)
            {
                // Replaces a stored phone with the same primary key or inserts a new one; returns
                // false only on -1.
                return _connection.InsertOrReplace(entity) != -1;
            }
        }

        public void InsertOrUpdate(List<Telefone> entity)
        {
            lock (_locker)
            {
                // Each phone is upserted in turn and the results are not checked. Nothing is
                // returned, and an empty list writes nothing.
                foreach (var item in entity)
                {
                    _connection.InsertOrReplace(item);
                }               
            }
        }        
    }
}

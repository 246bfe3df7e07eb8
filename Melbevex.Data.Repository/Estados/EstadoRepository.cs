/*
 * Stores Estado rows in SQLite through sqlite-net, keyed for lookups and upserts by the integer
 * CodigoIbge. The constructor creates the table when GetTableInfo finds no columns. Every method
 * runs inside a lock on a static readonly object shared by all instances of this class.
 */
using Melbevex.Domain.Entities.Estados;
using Melbevex.Domain.Entities.Prescritores;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace Melbevex.Data.Repository.Estados
{
    public class EstadoRepository
    {
        private static readonly object _locker = new object(); 
        private SQLiteConnection _connection;

        public EstadoRepository(SQLiteConnection connection)
        {
            _connection = connection;

            var info = _connection.GetTableInfo("Estado");

            if (info.Count == 0)
            {
                _connection.CreateTable<Estado>();
            }
        }
        
        public List<Estado> GetAll()
        {
            lock (_locker)
            {
                return _connection.Table<Estado>().ToList();
            }
        }

        public Estado GetById(int estadoId)
        { 
            lock (_locker)
            {
                // Matches estadoId against CodigoIbge; null when no row has it.
                return _connection.Table<Estado>().Where(x => x.CodigoIbge == estadoId).FirstOrDefault();
            }
        }

        public bool Insert(Estado entity)
        {
            lock (_locker)
            {
                return _connection.Insert(entity) != -1;
            }
        }

        public Estado GetByUf(string uf)
        {
            lock (_locker)
            {
                // Null when no Estado has this Uf.
                return _connection.Table<Estado>().Where(x => x.Uf == uf).FirstOrDefault();
            }
        }

        public bool InsertOrUpdate(Estado entity)
        {
            lock (_locker)
            {
                // Existence is tested by CodigoIbge, and the result chooses between Update and
                // Insert. Both steps sit in one lock, so no other call on this class runs between
                // the check and the write.
                if (_connection.Table<Estado>().Any(x => x.CodigoIbge == entity.CodigoIbge))
                {
                    return _connection.Update(entity) != -1;
                }
                else
                {
                    return _connection.Insert(entity) != -1;
                }
            }
        }
        
        public bool Update(Estado entity)
        {
            lock (_locker)
            {
                return _connection.Update(entity) != -1;
            }
        }
    }
}

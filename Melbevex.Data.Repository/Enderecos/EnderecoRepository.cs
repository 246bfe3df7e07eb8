/*
 * Writes Endereco rows to SQLite through sqlite-net, creating the Endereco table in the
 * constructor when it has no columns. Its calls are serialized by a lock on a static object shared
 * by all instances.
 */
using Melbevex.Domain.Entities.Enderecos;
using SQLite;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Melbevex.Data.Repository.Enderecos
{
    public partial class EnderecoRepository : IEnderecoRepository
    {
        private static object _locker = new object();

        private SQLiteConnection _connection;

        public EnderecoRepository(SQLiteConnection connection)
        {
            _connection = connection;

            var info = _connection.GetTableInfo("Endereco");

            if (info.Count == 0)
            {
                _connection.CreateTable<Endereco>();
            }
        }

        public bool InsertOrUpdate(Endereco entity)
        {
            lock (_locker)
            {
                return _connection.InsertOrReplace(entity) != -1;
            }
        }

        public bool InsertOrUpdate(List<Endereco> entity)
        {
            lock (_locker)
            {
                // Each address is inserted or replaced by primary key. The results are not
                // checked, so the method returns true once the loop ends.
                foreach (var item in entity)
                {
                    _connection.InsertOrReplace(item);
                }

                return true;
            }

        }

        public bool Update(Endereco entity)
        {
            lock (_locker)
            {
                // The lock covers only the Update call; the method returns true whatever Update
                // reports.
                _connection.Update(entity);
            }

            return true;
        }
    }
}

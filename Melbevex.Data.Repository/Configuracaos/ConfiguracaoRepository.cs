/*
 * Stores Configuracao rows in SQLite through sqlite-net. The constructor creates the table when
 * GetTableInfo reports no columns for it. Each method wraps its connection calls in a lock on a
 * static object, so calls through any instance of this class run one at a time. Write methods turn
 * the connection's row result into a bool that is false only when it equals -1.
 */
using Melbevex.Data.Repository.Contas;
using Melbevex.Domain.Entities.Configuracoes;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Melbevex.Data.Repository.Configuracaos
{
    public class ConfiguracaoRepository : IConfiguracaoRepository
    {
        private static object _locker = new object();
        private SQLiteConnection _connection;
        public ConfiguracaoRepository(SQLiteConnection connection)
        {
            _connection = connection;

            var info = _connection.GetTableInfo("Configuracao");

            if (info.Count == 0)
            {
                _connection.CreateTable<Configuracao>();
            }
        }

        /// <summary>
        /// Returns every Configuracao row, with no filter and no ordering applied.
        /// </summary>
        public List<Configuracao> GetAll(Guid usuarioId, Expression<Func<Configuracao, bool>> param = null)
        {
            lock (_locker)
            {
                return _connection.Table<Configuracao>().ToList();
            }
        }

        public Configuracao GetById(Guid configuracaoId)
        {
            lock (_locker)
            {
                // Gives null when no row has this Id.
                return _connection.Table<Configuracao>().Where(x => x.Id == configuracaoId).FirstOrDefault();
            }
        }

        public bool Insert(Configuracao entity)
        {
            lock (_locker)
            {
                return _connection.Insert(entity) != -1;
            }
        }

        public bool InsertOrUpdate(Configuracao entity)
        {
            lock (_locker)
            {
                // InsertOrReplace writes over any stored row with the same primary key, so this
                // call both creates and updates.
                return _connection.InsertOrReplace(entity) != -1;
            }
        }
        public bool Remove(Configuracao entity)
        {
            lock (_locker)
            {
                return _connection.Delete<Configuracao>(entity) != -1;
            }
        }

        public Configuracao GetByContaId(Guid contaId)
        {
            lock (_locker)
            {
                // Returns the first row whose ContaId matches, or null. If several rows share a
                // ContaId, no ordering here decides which one comes first.
                return _connection.Table<Configuracao>().FirstOrDefault(x => x.ContaId == contaId);
            }
        }

        public bool RemoveAll()
        {
            lock (_locker)
            {
                return _connection.DeleteAll<Configuracao>() != -1;
            }
        }

        public bool RemoveAll(List<Configuracao> entities)
        {
            lock (_locker)
            {
                // Deletes the rows one by one and returns false at the first -1, so rows deleted
                // before it stay removed. An empty list returns true.
                foreach (var item in entities)
                {
                    var result = _connection.Delete<Configuracao>(item);
                    if (result == -1)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
        public bool Update(Configuracao entity)
        {
            lock (_locker)
            {
                return _connection.Update(entity) != -1;
            }
        }
    }
}

/*
 * Reads and writes Venda rows in SQLite through sqlite-net, and reads load related children
 * through SQLiteNetExtensions. Sales are tied to a user only indirectly. Unless a filter is
 * supplied, GetAll collects the Ids of the user's Prescritor rows and keeps only sales whose
 * PrescritorId is among them. Sorting by DataDeCadastro and limiting the count happen in memory
 * after the matching rows are loaded. InsertOrUpdate, in both its single and list forms, checks
 * the Id to choose between Update and Insert, and all methods share one class-wide lock.
 */
using Melbevex.Domain.Entities.Prescritores;
using Melbevex.Domain.Entities.Vendas;
using Melbevex.Domain.Entities.Visitas;
using SQLite;
using SQLiteNetExtensions.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Melbevex.Data.Repository.Usuarios
{
    public class VendaRepository : IVendaRepository
    {
        private static object _locker = new object();
        private SQLiteConnection _connection;
        public VendaRepository(SQLiteConnection connection)
        {
            _connection = connection;
            if (_connection.GetTableInfo(nameof(Venda)).Count == 0)
            {
                _connection.CreateTable<Venda>();
            }
        }

        public List<Venda> GetAll(System.Guid usuarioId, System.Linq.Expressions.Expression<System.Func<Venda, bool>> param = null, bool orderByDesc = false, int? quantidade = null)
        {
            lock (_locker)
            {
                if (param == null)
                {
                    // Sales carry no user, so without a filter the user's sales are those of the
                    // user's prescribers; a caller's own param replaces this.
                    var prescritoresDoUsuario = _connection.Table<Prescritor>().Where(x => x.UsuarioId == usuarioId).ToList().Select(x => x.Id).ToList();
                    param = x => prescritoresDoUsuario.Contains(x.PrescritorId);
                }

                // Children are loaded for every matching sale. The ordering and the limit below
                // then work on that in-memory list.
                var result = _connection.GetAllWithChildren(param);
                if (orderByDesc)
                    result = result.OrderByDescending(x => x.DataDeCadastro).ToList();
                // The limit is applied after the sort. With orderByDesc true and quantidade 5, the
                // result is the five newest sales by DataDeCadastro. Without the sort it is the
                // first five as loaded, and a quantidade of 0 gives an empty list.
                if (quantidade != null)
                    result = result.Take(quantidade.Value).ToList();
                return result;
            }
        }

        public List<Venda> GetAll(System.Guid usuarioId, System.Linq.Expressions.Expression<System.Func<Venda, bool>> param = null)
        {
            // Passing false as the third argument selects the fuller overload. Since quantidade
            // stays null, the result is neither sorted nor cut.
            return GetAll(usuarioId, param, false);
        }

        public Venda GetById(System.Guid vendaId)
        {
            lock (_locker)
            {
                return _connection.Table<Venda>().Where(x => x.Id == vendaId).FirstOrDefault();
            }
        }

        public bool Insert(Venda entity)
        {
            lock (_locker)
            {
                return _connection.Insert(entity) != -1;
            }
        }

        public bool InsertOrUpdate(Venda entity)
        {
            lock (_locker)
            {
                if (_connection.Table<Venda>().Any(x => x.Id == entity.Id))
                {
                    return _connection.Update(entity) != -1;
                }
                else
                {
                    return _connection.Insert(entity) != -1;
                }
            }
        }
        public void InsertOrUpdate(List<Venda> entity)
        {
            lock (_locker)
            {
                foreach (var item in entity)
                {
                    // Each item goes through the single-entity InsertOrUpdate, which re-enters the
                    // same lock. There is no transaction, so items saved before an exception stay
                    // saved.
                    InsertOrUpdate(item);
                }
            }
        }
        public bool Remove(Venda entity)
        {
            lock (_locker)
            {
                return _connection.Delete(entity) != -1;
            }
        }

        public bool RemoveAll(List<Venda> entities)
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

        public bool Update(Venda entity)
        {
            lock (_locker)
            {
                return _connection.Update(entity) != -1;
            }
        }
    }
}

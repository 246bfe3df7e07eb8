/*
 * Extends the base repository contract for Venda with a listing overload that also takes a
 * descending-order flag and an optional result count.
 */
using Melbevex.Data.Repository.Usuarios;
using Melbevex.Domain.Entities.Vendas;
using SQLite;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Melbevex.Data.Repository.Usuarios
{
    public interface IVendaRepository : Generic.IBaseRepository<Venda>
    {
        List<Venda> GetAll(Guid usuarioId, Expression<Func<Venda, bool>> param = null, bool orderByDesc = false, int? quantidade = null);
    }
}

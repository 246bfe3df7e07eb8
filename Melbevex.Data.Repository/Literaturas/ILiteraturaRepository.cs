/*
 * Declares per-user Literatura queries on top of the base repository. Count, full listing and
 * paged listing take the same optional filter expression and category id, so a caller pairing a
 * count with its pages passes matching arguments to both. It also covers a per-user listing and
 * removal of all records.
 */
using Melbevex.Domain.Entities.Literaturas;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Melbevex.Data.Repository.Literaturas
{
    public interface ILiteraturaRepository : Generic.IBaseRepository<Literatura>
    {
        int CountAll(Guid usuarioId, Expression<Func<Literatura, bool>> param = null, Guid? categoriaId = null);
        List<Literatura> GetAll(Guid usuarioId, Expression<Func<Literatura, bool>> param = null, Guid? categoriaId = null);
        List<Literatura> GetAllPaginado(Guid usuarioId, Expression<Func<Literatura, bool>> param = null, Guid? categoriaId = null, int page = 0, int pageSize = 0);
        List<Literatura> GetLiteraturasDoUsuario(Guid usuarioId);
        bool RemoveAll();
    }
}

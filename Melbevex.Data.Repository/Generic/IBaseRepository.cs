/*
 * Declares the operations shared by repositories built on it: lookup by Guid key, per-user listing
 * with an optional predicate, and writes that return bool.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Melbevex.Data.Generic
{
    public interface IBaseRepository<T>
    {
        T GetById(Guid chave);
        List<T> GetAll(Guid usuarioId, Expression<Func<T, bool>> param = null);
        bool Insert(T entity);
        bool Remove(T entity);
        bool RemoveAll(List<T> entities);
        bool Update(T entity);
        bool InsertOrUpdate(T entity);
    }
}

/*
 * Declares Telefone access outside the base repository: listing with an optional filter
 * expression, lookup by Guid key, and insert-or-update of one record or a list.
 */
using Melbevex.Domain.Entities.Telefones;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Melbevex.Data.Repository.Telefones
{
    public interface ITelefoneRepository
    {
        List<Telefone> GetAll(Expression<Func<Telefone, bool>> param = null);
        Telefone GetById(Guid chave);
        bool InsertOrUpdate(Telefone entity);
        void InsertOrUpdate(List<Telefone> entity);
    }
}

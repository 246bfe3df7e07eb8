/*
 * Adds list insert-or-update and removal of every record, reported as a bool, to the base
 * repository for literature categories.
 */
using Melbevex.Domain.Entities.CategoriasDasLiteraturas;
using System;
using System.Collections.Generic;

namespace Melbevex.Data.Repository.Literaturas
{
    public interface ICategoriaDaLiteraturaRepository : Generic.IBaseRepository<CategoriaDaLiteratura>
    {
        void InsertOrUpdate(List<CategoriaDaLiteratura> entity);
        bool RemoveAll();
    }
}

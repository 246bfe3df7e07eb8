/*
 * Adds a full listing and a list insert-or-update of observation types to the base repository
 * contract.
 */
using Melbevex.Domain.Entities.TipoDeObservacoes;
using System;
using System.Collections.Generic;

namespace Melbevex.Data.Repository.Usuarios
{
    public interface ITipoDeObservacaoRepository : Generic.IBaseRepository<TipoDeObservacao>
    {
        List<TipoDeObservacao> GetAll();
        void InsertOrUpdate(List<TipoDeObservacao> entity);
    }
}

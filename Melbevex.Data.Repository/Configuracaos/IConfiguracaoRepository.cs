/*
 * Adds lookup by account id and removal of all records to the base Configuracao repository
 * contract.
 */
using Melbevex.Domain.Entities.Configuracoes;
using System;

namespace Melbevex.Data.Repository.Configuracaos
{
    public interface IConfiguracaoRepository : Generic.IBaseRepository<Configuracao>
    {
        Configuracao GetByContaId(Guid contaId);
        bool RemoveAll();
    }
}

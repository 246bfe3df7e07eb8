/*
 * Adds removal of all Conta records to the base repository contract.
 */
using Melbevex.Domain.Entities.Contas;
using System;

namespace Melbevex.Data.Repository.Contas
{
    public interface IContaRepository : Generic.IBaseRepository<Conta>
    {
        bool RemoveAll();
    }
}

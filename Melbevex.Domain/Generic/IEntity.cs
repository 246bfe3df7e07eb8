/*
 * Common entity contract with account, key and sync flag, each with a setter. DataDeAlteracao is
 * read-only here.
 */
using System;

namespace Melbevex.Domain.Generic
{
    public interface IEntity
    {
        Guid ContaId { get; }
        DateTime? DataDeAlteracao { get; }     
        Guid Id { get; }     
        bool Sync { get; }       
       
        void SetContaId(Guid contaId);      
        void SetId(Guid id);       
        void SetSync(bool sync);
       
    }
}

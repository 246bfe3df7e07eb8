/*
 * Contract with only a Guid Id and a Descricao string.
 */
using System;

namespace Melbevex.Domain.Generic
{
    public interface IBaseValueObjectEntity
    {
        Guid Id { get; }
        string Descricao { get; }
    }
}

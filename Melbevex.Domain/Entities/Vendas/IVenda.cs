/*
 * Venda contract in which Valor is a decimal and only PrescritorId can be set publicly.
 */
using Melbevex.Domain.Entities.Usuarios;
using Melbevex.Domain.Generic;
using System;

namespace Melbevex.Domain.Entities.Vendas
{
    public interface IVenda: IEntity
    {
        Guid PrescritorId { get; set; }
        int TotalDeFormulas { get; }
        decimal Valor { get; }
    }
}

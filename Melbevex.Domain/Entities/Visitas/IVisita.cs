/*
 * Read-only Visita contract with a date, notes, and a Prescritor and a TipoDeObservacao, each
 * paired with its Guid key. No setters are declared beyond those of IEntity.
 */
using Melbevex.Domain.Entities.Prescritores;
using Melbevex.Domain.Entities.TipoDeObservacoes;
using Melbevex.Domain.Generic;
using System;


namespace Melbevex.Domain.Entities.Visitas
{
    public interface IVisita: IEntity
    {        
        DateTime DataDaVisita { get; }        
        string Observacoes { get;  }        
        Guid PrescritorId { get; }
        Prescritor Prescritor { get;  }        
        Guid TipoDeObservacaoId { get; }        
        TipoDeObservacao TipoDeObservacao { get; }        
    }
}

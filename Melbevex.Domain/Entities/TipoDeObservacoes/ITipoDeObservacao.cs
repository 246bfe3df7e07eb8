using Melbevex.Domain.Generic;

namespace Melbevex.Domain.Entities.TipoDeObservacoes
{
    /// <summary>
    /// Observation type contract for a per-account lookup value.
    /// </summary>
    public interface ITipoDeObservacao : IEntity
    {
        string Descricao { get; }
    }
}

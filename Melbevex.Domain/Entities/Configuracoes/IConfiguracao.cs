/*
 * Exposes only the read-only sync interval of a Configuracao.
 */
namespace Melbevex.Domain.Entities.Configuracoes
{
    public interface IConfiguracao
    {      
        TempoSyncApp TempoSyncApp { get;}
    }
}

/*
 * The implicit values are 0, 1 and 2 in declaration order, so reordering the members changes the
 * stored integers.
 */
namespace Melbevex.Domain.Entities.Configuracoes
{
    public enum TempoSyncApp
    {
      DoisMeses,
      UmMes,
      UmaSemana
    }
}

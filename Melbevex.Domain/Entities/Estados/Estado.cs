/*
 * Lookup record keyed by an int CodigoIbge, and its Uf column is declared two characters wide.
 */
using SQLite;

namespace Melbevex.Domain.Entities.Estados
{
    public class Estado : IEstado
    {
        [PrimaryKey] public int CodigoIbge { get; set; }
        [MaxLength(60)] public string Nome { get; set; }
        [MaxLength(2)] public string Uf { get; set; }
    }
}

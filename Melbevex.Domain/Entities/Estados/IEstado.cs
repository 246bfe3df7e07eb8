/*
 * Contract for Estado in which all three members can be set freely.
 */
namespace Melbevex.Domain.Entities.Estados
{
    public interface IEstado
    {
        int CodigoIbge { get; set; }
        string Nome { get; set; }
        string Uf { get; set; }     
    }
}

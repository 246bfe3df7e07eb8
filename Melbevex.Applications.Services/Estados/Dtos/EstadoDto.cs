/*
 * A state record with its IBGE code, name and UF abbreviation; the filter type is empty.
 */
namespace Melbevex.Applications.Services.Estados.Dtos
{
    public class EstadoDto
    {
        public int CodigoIbge { get; set; }
        public string Nome { get; set; }
        public string Uf { get; set; }
    }

    public class FiltroEstadoDto
    {
    }
}

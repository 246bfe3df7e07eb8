/*
 * Filter type for VendaServices.GetAll; it holds no criteria.
 */
namespace Melbevex.Applications.Services.Vendas.Dtos
{
    public class FiltroVendaDto
    {
        public FiltroVendaDto()
        {

        }
    }
}

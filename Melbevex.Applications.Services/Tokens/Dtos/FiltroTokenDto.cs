/*
 * Empty filter type for TokenServices.GetAll.
 */
namespace Melbevex.Applications.Services.Tokens.Dtos
{
    public class FiltroTokenDto
    {
        public FiltroTokenDto() { }
    }
}

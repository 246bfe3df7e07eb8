/*
 * Filter type for UsuarioServices that carries no criteria at all.
 */
namespace Melbevex.Applications.Services.Usuarios.Dtos
{
    public class UsuarioFiltroDto
    {
        public UsuarioFiltroDto()
        {

        }


    }
}

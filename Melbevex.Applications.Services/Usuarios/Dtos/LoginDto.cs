/*
 * Request body that PrimeiroLogin posts as JSON to the remote login endpoint.
 */
namespace Melbevex.Applications.Services.Usuarios.Dtos
{
    public class LoginDto
    {
        public string Login { get; set; }
        /// <summary>
        /// Holds the password as typed, not the value produced by MD5Services.
        /// </summary>
        public string Senha { get; set; }
    }
}

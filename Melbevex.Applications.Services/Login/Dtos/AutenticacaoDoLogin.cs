/*
 * Holds a login result: success flag, message, access token, creation and expiry dates as strings,
 * and the user id.
 */
using System;

namespace Melbevex.Applications.Services.Login.Dtos
{
    public class AutenticacaoDoLogin
    {
        public bool Autenticado { get; set; }
        public string DataDeCriacao { get; set; }
        public string DataDeExpiracao { get; set; }
        public string Mensagem { get; set; }
        public string TokenDeAcesso { get; set; }
        public Guid UsuarioId { get; set; }
    }
}

/*
 * Token as exchanged with the login endpoint and local storage; the nullable dates, Id and
 * UsuarioId must be set before TokenServices builds an entity.
 */
using System;

namespace Melbevex.Applications.Services.Tokens.Dtos
{
    public class TokenDto
    {
        public bool Autenticado { get; set; }
        public DateTime? DataDeCriacao { get; set; }
        public DateTime? DataDeExpiracao { get; set; }
        public Guid? Id { get; set; }
        public string Mensagem { get; set; }
        public string TokenDeAcesso { get; set; }
        public Guid? UsuarioId { get; set; }
    }
}

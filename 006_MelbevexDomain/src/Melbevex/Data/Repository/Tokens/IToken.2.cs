using System;

namespace Melbevex.Data.Repository.Tokens
{
    /// <summary>
    /// Result of an authentication request: the access token, its validity window and a message.
    /// </summary>
    public interface IToken
    {
        bool Autenticado { get; set; }

        DateTime DataDeCriacao { get; set; }

        /// <summary>
        /// The interface itself does not compare DataDeExpiracao with the current time; Autenticado
        /// is a separate stored flag.
        /// </summary>
        DateTime DataDeExpiracao { get; set; }

        Guid Id { get; set; }

        string Mensagem { get; set; }

        string TokenDeAcesso { get; set; }
        Guid UsuarioId { get; set; }
    }
}

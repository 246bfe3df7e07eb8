/*
 * Adds a per-user token lookup and removal of every token to the base repository.
 */
using Melbevex.Domain.Entities.Tokens;
using System;

namespace Melbevex.Data.Repository.Usuarios
{
    public interface ITokenRepository : Generic.IBaseRepository<Token>
    {
        Token GetUltimoToknDoUsuario(System.Guid usuarioId);
        bool RemoveAll();
    }
}

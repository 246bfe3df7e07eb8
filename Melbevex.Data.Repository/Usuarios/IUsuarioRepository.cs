/*
 * Declares login by email and password, logout, fetching the logged-in user and a check for
 * whether any user is stored.
 */
using Melbevex.Domain.Entities.Usuarios;
using System;

namespace Melbevex.Data.Repository.Usuarios
{
    public interface IUsuarioRepository : Generic.IBaseRepository<Usuario>
    {
        void DeslogarUsuario();
        Usuario FazerLogin(string email, string senha);
        Usuario GetUsuarioLogado();
        bool TemUsuarioNoBanco();
    }
}

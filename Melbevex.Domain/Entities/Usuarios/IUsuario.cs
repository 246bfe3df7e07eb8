/*
 * Usuario contract that adds only Apelido and its setter to IEntity.
 */
using Melbevex.Domain.Entities.Telefones;
using Melbevex.Domain.Generic;

namespace Melbevex.Domain.Entities.Usuarios
{
    public interface IUsuario: IEntity
    {
        string Apelido { get; }     

        void SetApelido(string apelido);
    }
}

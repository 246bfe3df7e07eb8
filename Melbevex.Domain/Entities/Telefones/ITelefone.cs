/*
 * Telefone contract with a string Numero plus the IEntity members.
 */
using Melbevex.Domain.Generic;


namespace Melbevex.Domain.Entities.Telefones
{
    public interface ITelefone: IEntity
    {
        string Numero { get; }

        void SetNumero(string numero);
    }
}

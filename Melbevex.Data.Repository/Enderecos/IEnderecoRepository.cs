/*
 * Declares insert-or-update of one Endereco or a list, and update, each reporting its outcome as a
 * bool; it does not extend the base repository.
 */
using Melbevex.Domain.Entities.Enderecos;
using System;
using System.Collections.Generic;

namespace Melbevex.Data.Repository.Enderecos
{
    public interface IEnderecoRepository
    {
        bool InsertOrUpdate(Endereco entity);
        bool InsertOrUpdate(List<Endereco> entity);
        bool Update(Endereco entity);
    }
}

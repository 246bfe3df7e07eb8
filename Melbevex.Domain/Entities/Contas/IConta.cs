/*
 * Read-only view of Conta with setters for every member except Sync, which can be read but not set
 * through this interface.
 */
using System;

namespace Melbevex.Domain.Entities.Contas
{
    public interface IConta
    {
        DateTime DataDeCadastro { get; }
        DateTime DataDeSincronizacao { get; }
        Guid Id { get; }
        string Nome { get; }
        bool Sync { get; }

        void SetDataDeCadastro(DateTime dataDeCadastro);

        void SetDataDeSincronizacao(DateTime dataDeSincronizacao);

        void SetId(Guid id);

        void SetNome(string nome);
    }
}

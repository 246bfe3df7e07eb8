/*
 * Conta record stored with sqlite-net and keyed by a Guid Id. It neither implements IEntity nor
 * inherits AbstractBaseEntity, so it defines all of its setters itself.
 */
using SQLite;
using System;

namespace Melbevex.Domain.Entities.Contas
{
    public class Conta : IConta
    {
        /// <summary>
        /// Sync is not a parameter, so it stays false until SetSync is called.
        /// </summary>
        public Conta(Guid id, string nome, DateTime dataDeCadastro, DateTime dataDeSincronizacao)
        {
            SetNome(nome);
            SetId(id);
            SetDataDeSincronizacao(dataDeSincronizacao);
            SetDataDeCadastro(dataDeCadastro);
        }
        public Conta()
        {

        }
        public DateTime DataDeCadastro { get; set; }
        public DateTime DataDeSincronizacao { get; set; }
        [PrimaryKey]
        public Guid Id { get; set; }
        /// <summary>
        /// Declares a 50-character column in the table that sqlite-net creates.
        /// </summary>
        [MaxLength(50)]
        public string Nome { get; set; }
        public bool Sync { get; set; }

        public void SetDataDeCadastro(DateTime dataDeCadastro)
        {
            DataDeCadastro = dataDeCadastro;
        }

        public void SetDataDeSincronizacao(DateTime dataDeSincronizacao)
        {
            DataDeSincronizacao = dataDeSincronizacao;
        }

        public void SetId(Guid id)
        {
            Id = id;
        }

        public void SetNome(string nome)
        {
            Nome = nome;
        }

        /// <summary>
        /// Not declared on IConta, so callers that hold only the interface cannot reach it.
        /// </summary>
        public void SetSync(bool sync)
        {
            Sync = sync;
        }
    }
}

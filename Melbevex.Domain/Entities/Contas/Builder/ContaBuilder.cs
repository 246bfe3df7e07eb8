/*
 * Fluent builder for Conta whose Build passes Id, Nome, DataDeCadastro and DataDeSincronizacao to
 * the constructor. Sync has no builder value, so every built Conta starts with Sync false.
 */
using Melbevex.Domain.Generic;
using System;

namespace Melbevex.Domain.Entities.Contas.Builder
{
    public class ContaBuilder : IBaseBuilder<Conta>
    {
        public DateTime DataDeCadastro { get; private set; }
        public Guid Id { get; private set; }
        public string Nome { get; private set; }
        /// <summary>
        /// Unlike the other properties, this one has a public setter, so it can also be assigned
        /// without calling WithDataDeSincronizacao.
        /// </summary>
        public DateTime DataDeSincronizacao { get; set; }

        public Conta Build()
        {
            return new Conta(Id, Nome, DataDeCadastro, DataDeSincronizacao);
        }

        public ContaBuilder WithDataDeCadastro(DateTime dataDeCadastro)
        {
            DataDeCadastro = dataDeCadastro;
            return this;
        }

        public ContaBuilder WithId(Guid id)
        {
            Id = id;
            return this;
        }

        public ContaBuilder WithNome(string nome)
        {
            Nome = nome;
            return this;
        }
        public ContaBuilder WithDataDeSincronizacao(DateTime dataDeSincronizacao)
        {
            DataDeSincronizacao = dataDeSincronizacao;
            return this;
        }
    }
}

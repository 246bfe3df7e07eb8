/*
 * Fluent builder for Endereco. Each With method stores one value and returns the builder for
 * chaining. Build hands the values by position to the Endereco constructor, which also stamps
 * DataDeAlteracao with the current time.
 */
using Melbevex.Domain.Generic;
using System;


namespace Melbevex.Domain.Entities.Enderecos.Builder
{
    public class EnderecoBuilder : IBaseBuilder<Endereco>
    {
        public string Bairro { get; private set; }
        public string Cep { get; private set; }
        public string Cidade { get; private set; }
        public string Complemento { get; private set; }        
        public Guid ContaId { get; private set; }
        /// <summary>
        /// Nullable both here and in Endereco, so an unset registration date stays null rather than
        /// becoming DateTime.MinValue.
        /// </summary>
        public DateTime? DataDeCadastro { get; private set; }

        /// <summary>
        /// Nullable int that matches the int CodigoIbge key of Estado, and null means no Estado.
        /// </summary>
        public int? EstadoId { get; private set; }
        public Guid Id { get; private set; }
        public int? Numero { get; private set; }
        public string Rua { get; private set; }
        public bool Sync { get; private set; }

        /// <summary>
        /// The argument order must match the constructor. Rua, Bairro and Cidade are all strings,
        /// so a swap would compile and put the values in the wrong fields. Each call builds a new
        /// instance with a fresh DataDeAlteracao.
        /// </summary>
        public Endereco Build()
        {
            return new Endereco(Id, Cep, Complemento, ContaId, DataDeCadastro, Numero, Rua,Bairro,Cidade, EstadoId, Sync);
        }

        public EnderecoBuilder WithCep(string cep)
        {
            Cep = cep;
            return this;
        }

        public EnderecoBuilder WithComplemento(string complemento)
        {
            Complemento = complemento;
            return this;
        }

        public EnderecoBuilder WithContaId(Guid contaId)
        {
            ContaId = contaId;
            return this;
        }

        public EnderecoBuilder WithDataDeCadastro(DateTime? dataDeCadastro)
        {
            DataDeCadastro = dataDeCadastro;
            return this;
        }

        public EnderecoBuilder WithEstadoId(int? estadoId)
        {
            EstadoId = estadoId;
            return this;
        }

        public EnderecoBuilder WithId(Guid id)
        {
            Id = id;
            return this;
        }

        public EnderecoBuilder WithNumero(int? numero)
        {
            Numero = numero;
            return this;
        }

        public EnderecoBuilder WithRua(string rua)
        {
            Rua = rua;
            return this;
        }

        /// <summary>
        /// Sync defaults to false when this method is not called.
        /// </summary>
        public EnderecoBuilder WithSync(bool sync)
        {
            Sync = sync;
            return this;
        }
        public EnderecoBuilder WithBairro(string bairro)
        {
            Bairro = bairro;
            return this;
        }
        public EnderecoBuilder WithCidade(string cidade)
        {
            Cidade = cidade;
            return this;
        }
    }
}

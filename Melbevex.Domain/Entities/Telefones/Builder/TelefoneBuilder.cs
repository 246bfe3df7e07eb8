/*
 * Collects phone fields through chained With calls, each storing one value and returning the same
 * builder, and Build hands them to the Telefone constructor.
 */
using Melbevex.Domain.Generic;
using System;

namespace Melbevex.Domain.Entities.Telefones.Builder
{
    public class TelefoneBuilder : IBaseBuilder<Telefone>
	{
		public Guid ContaId { get; private set; }

		public DateTime? DataDeCadastro { get; private set; }

		public Guid Id { get; private set; }

		public string Numero { get; private set; }

		public bool Sync { get; private set; }

		/// <summary>
		/// Any field never set goes in as its default: Guid.Empty, null or false. Each call returns
		/// a new Telefone, so one builder can produce several objects.
		/// </summary>
		public Telefone Build() =>
			new Telefone(Id, ContaId, DataDeCadastro, Numero, Sync);

		public TelefoneBuilder WithContaId(Guid contaId)
		{
			ContaId = contaId;
			return this;
		}

		public TelefoneBuilder WithDataDeCadastro(DateTime? dataDeCadastro)
		{
			DataDeCadastro = dataDeCadastro;
			return this;
		}

		public TelefoneBuilder WithId(Guid id)
		{
			Id = id;
			return this;
		}

		public TelefoneBuilder WithNumero(string numero)
		{
			Numero = numero;
			return this;
		}

		public TelefoneBuilder WithSync(bool sync)
		{
			Sync = sync;
			return this;
		}
	}
}

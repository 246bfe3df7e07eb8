/*
 * Collects the fields of a sale through chained With calls and passes them to the Venda
 * constructor in Build. Unlike the phone and user builders, it carries DataDeAlteracao itself, so
 * the change date is whatever the caller supplies, null included.
 */
using Melbevex.Domain.Generic;
using System;

namespace Melbevex.Domain.Entities.Vendas.Builder
{
    public class VendaBuilder: IBaseBuilder<Venda>
    {
		public Guid ContaId { get; private set; }

		public DateTime? DataDeAlteracao { get; private set; }

		public DateTime DataDeCadastro { get; private set; }

		public Guid Id { get; private set; }

		public Guid PrescritorId { get; private set; }

		public bool Sync { get; private set; }

		public int TotalDeFormulas { get; private set; }

		public decimal Valor { get; private set; }

		/// <summary>
		/// The constructor list starts with ContaId, not Id, and holds three Guid arguments, so a
		/// reordering here would compile and mix up the account, sale and prescriber keys. No
		/// soft-delete values are passed, so built sales have Excluido false.
		/// </summary>
		public Venda Build() =>
			 new Venda(
				ContaId,
				DataDeCadastro,
				Id,
				PrescritorId,
				Sync,
				TotalDeFormulas,
				Valor,
				DataDeAlteracao
			);

		public VendaBuilder WithContaId(Guid contaId)
		{
			ContaId = contaId;
			return this;
		}

		public VendaBuilder WithDataDeAlteracao(DateTime? dataDeAlteracao)
		{
			DataDeAlteracao = dataDeAlteracao;
			return this;
		}

		public VendaBuilder WithDataDeCadastro(DateTime dataDeCadastro)
		{
			DataDeCadastro = dataDeCadastro;
			return this;
		}

		public VendaBuilder WithId(Guid id)
		{
			Id = id;
			return this;
		}

		public VendaBuilder WithPrescritorId(Guid prescritorId)
		{
			PrescritorId = prescritorId;
			return this;
		}

		public VendaBuilder WithSync(bool sync)
		{
			Sync = sync;
			return this;
		}

		public VendaBuilder WithTotalDeFormulas(int totalDeFormulas)
		{
			TotalDeFormulas = totalDeFormulas;
			return this;
		}

		public VendaBuilder WithValor(decimal valor)
		{
			Valor = valor;
			return this;
		}
	}
}

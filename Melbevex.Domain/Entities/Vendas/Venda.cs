/*
 * Holds a sale record that extends AbstractBaseEntity, so it inherits Id as primary key and the
 * audit and soft-delete columns. It adds account and prescriber keys, a formula count, a value and
 * a sync flag. The full constructor sets each through its setter and, unlike Usuario and Telefone,
 * takes the change date from the caller.
 */
using Melbevex.Domain.Entities.Contas;
using Melbevex.Domain.Entities.Prescritores;
using Melbevex.Domain.Generic;
using SQLiteNetExtensions.Attributes;
using System;

namespace Melbevex.Domain.Entities.Vendas
{
    public class Venda : AbstractBaseEntity, IVenda, IEntity
	{
		public Venda(
			Guid contaId,
			DateTime dataDeCadastro,
			Guid id,
			Guid prescritorId,
			bool sync,
			int totalDeFormulas,
			decimal valor,
			DateTime? dataDeAlteracao
		)
		{
			SetContaId(contaId);
			SetDataDeCadastro(dataDeCadastro);
			SetId(id);
			SetPrescritorId(prescritorId);
			SetSync(sync);
			SetTotalDeFormulas(totalDeFormulas);
			SetValor(valor);
			SetDataDeAlteracao(dataDeAlteracao);
		}

		public Venda() { }

		[ForeignKey(typeof(Conta))]
		public Guid ContaId { get; set; }

		/// <summary>
		/// CascadeRead lets SQLiteNetExtensions fill Prescritor when the sale is read with its
		/// children; the constructor sets only PrescritorId.
		/// </summary>
		[OneToOne(CascadeOperations = CascadeOperation.CascadeRead)]
		public Prescritor Prescritor { get; set; }

		
		public Guid PrescritorId { get; set; }

		public bool Sync { get; set; }

		public int TotalDeFormulas { get; set; }

		public decimal Valor { get; set; }


		public void SetContaId(Guid contaId) =>
			ContaId = contaId;

		public void SetPrescritorId(Guid prescritorId) =>
			PrescritorId = prescritorId;

		public void SetSync(bool sync) =>
			Sync = sync;

		public void SetTotalDeFormulas(int totalDeFormulas) =>
			TotalDeFormulas = totalDeFormulas;

		public void SetValor(decimal valor) =>
			Valor = valor;
	}
}

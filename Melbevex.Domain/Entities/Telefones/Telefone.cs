/*
 * Holds a phone row mapped by sqlite-net and linked to an account through ContaId. It declares its
 * own primary key instead of inheriting AbstractBaseEntity. The full constructor passes each value
 * through its setter and then stamps DataDeAlteracao with the current local time.
 */
using Melbevex.Domain.Entities.Contas;
using Melbevex.Domain.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace Melbevex.Domain.Entities.Telefones
{
	public class Telefone : ITelefone, IEntity
	{
		/// <summary>
		/// The empty constructor lets sqlite-net create rows and fill the properties itself.
		/// </summary>
		public Telefone() { }

		public Telefone(
			Guid id,
			Guid contaId,
			DateTime? dataDeCadastro,
			string numero,
			bool sync
		)
		{
			SetId(id);
			SetContaId(contaId);
			SetDataDeCadastro(dataDeCadastro);
			SetNumero(numero);
			SetSync(sync);
			// Runs last and takes no caller value, so every object built this way gets its
			// construction moment as the change date; the builder has no way to set it.
			SetDataDeAlteracao(DateTime.Now);
		}

		[ForeignKey(typeof(Conta))]
		public Guid ContaId { get; set; }

		public DateTime? DataDeAlteracao { get; set; }

		public DateTime? DataDeCadastro { get; set; }

		[PrimaryKey]
		public Guid Id { get; set; }

		[MaxLength(7)]
		public string Numero { get; set; }

		public bool Sync { get; set; }

		public void SetContaId(Guid contaId) =>
			ContaId = contaId;

		public void SetDataDeAlteracao(DateTime? dataDeAlteracao) =>
			DataDeAlteracao = dataDeAlteracao;

		public void SetDataDeCadastro(DateTime? dataDeCadastro) =>
			DataDeCadastro = dataDeCadastro;


		public void SetId(Guid id) =>
			Id = id;

		public void SetNumero(string numero) =>
			Numero = numero;

		public void SetSync(bool sync) =>
			Sync = sync;
	}
}

/*
 * Holds an observation type stored through sqlite-net. It inherits Id and the audit and
 * soft-delete columns from AbstractBaseEntity and adds a description, an account key and a sync
 * flag.
 */
using Melbevex.Domain.Entities.Contas;
using Melbevex.Domain.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace Melbevex.Domain.Entities.TipoDeObservacoes
{
    public class TipoDeObservacao : AbstractBaseEntity, ITipoDeObservacao, IBaseValueObjectEntity
    {
		public TipoDeObservacao() { }

		public TipoDeObservacao(
			Guid id,
			string descricao,
			Guid contaId,
			DateTime? dataDeAlteracao,
			DateTime dataDeCadastro,
			DateTime? dataDeExclusao,
			bool? excluido
		)
		{
			SetId(id);
			SetDescricao(descricao);
			SetContaId(contaId);
			SetDataDeAlteracao(dataDeAlteracao);
			SetDataDeCadastro(dataDeCadastro);
			SetDataDeExclusao(dataDeExclusao);
			// Comes after SetDataDeExclusao because a null excluido is resolved from the deletion
			// date that was just set.
			SetExcluido(excluido);
		}

		public void SetContaId(Guid contaId) =>
			ContaId = contaId;

		/// <summary>
		/// The description column is declared with a 40-character maximum.
		/// </summary>
		[MaxLength(40)]
		public string Descricao { get; set; }

		public void SetDescricao(string descricao) =>
			Descricao = descricao;

		[ForeignKey(typeof(Conta))]
		public Guid ContaId{ get; set; }

		public bool Sync { get; set; }

		public void SetSync(bool sync) =>
			Sync = sync;
	}
}

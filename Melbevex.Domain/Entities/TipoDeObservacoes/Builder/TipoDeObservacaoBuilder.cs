/*
 * Gathers the fields of an observation type, including soft-delete data, through chained With
 * calls and passes them to the TipoDeObservacao constructor in Build. Excluido is nullable here,
 * so leaving it unset lets the entity derive the flag from DataDeExclusao.
 */
using Melbevex.Domain.Generic;
using System;

namespace Melbevex.Domain.Entities.TipoDeObservacoes.Builder
{
    public class TipoDeObservacaoBuilder : IBaseBuilder<TipoDeObservacao>
    {

		public Guid ContaId { get; private set; }

		public DateTime? DataDeAlteracao { get; private set; }

		public DateTime DataDeCadastro { get; private set; }

		public DateTime? DataDeExclusao { get; private set; }

		public string Descricao { get; private set; }

		/// <summary>
		/// Null means the entity decides: it then sets Excluido to true only when DataDeExclusao
		/// has a value.
		/// </summary>
		public bool? Excluido { get; private set; }

		public Guid Id { get; private set; }

		/// <summary>
		/// There is no Sync field here, so built objects start with Sync false.
		/// </summary>
		public TipoDeObservacao Build() =>
			new TipoDeObservacao(Id, Descricao, ContaId, DataDeAlteracao, DataDeCadastro, DataDeExclusao, Excluido);

		public TipoDeObservacaoBuilder WithContaId(Guid contaId)
		{
			ContaId = contaId;
			return this;
		}

		public TipoDeObservacaoBuilder WithDataDeAlteracao(DateTime? dataDeAlteracao)
		{
			DataDeAlteracao = dataDeAlteracao;
			return this;
		}

		public TipoDeObservacaoBuilder WithDataDeCadastro(DateTime dataDeCadastro)
		{
			DataDeCadastro = dataDeCadastro;
			return this;
		}

		public TipoDeObservacaoBuilder WithDataDeExclusao(DateTime? dataDeExclusao)
		{
			DataDeExclusao = dataDeExclusao;
			return this;
		}

		public TipoDeObservacaoBuilder WithDescricao(string descricao)
		{
			Descricao = descricao;
			return this;
		}

		public TipoDeObservacaoBuilder WithExcluido(bool? excluido)
		{
			Excluido = excluido;
			return this;
		}

		public TipoDeObservacaoBuilder WithId(Guid id)
		{
			Id = id;
			return this;
		}
	}
}

/*
 * Plain token object with public properties and matching setters; the full constructor calls each
 * setter once, in parameter order. Unlike the entity classes it has no sqlite-net attributes and
 * stamps no dates, so DataDeCriacao and DataDeExpiracao are exactly what the caller passes.
 */
using System;

namespace Melbevex.Domain.Entities.Tokens
{
	public class Token : IToken
    {
		/// <summary>
		/// Leaves the Guid fields empty, the strings null, both dates at DateTime.MinValue and
		/// Autenticado false.
		/// </summary>
		public Token() { }

		public Token(
			bool autenticado,
			DateTime dataDeCriacao,
			DateTime dataDeExpiracao,
			Guid id,
			string mensagem,
			string tokenDeAcesso,
			Guid usuarioId
		)
		{
			SetAutenticado(autenticado);
			SetDataDeCriacao(dataDeCriacao);
			SetDataDeExpiracao(dataDeExpiracao);
			SetId(id);
			SetMensagem(mensagem);
			SetTokenDeAcesso(tokenDeAcesso);
			SetUsuarioId(usuarioId);
		}

		public bool Autenticado { get; set; }
		public DateTime DataDeCriacao { get; set; }
		public DateTime DataDeExpiracao { get; set; }
		public Guid Id { get; set; }
		public string Mensagem { get; set; }
		public string TokenDeAcesso { get; set; }
		public Guid UsuarioId { get; set; }

		public void SetAutenticado(bool autenticado) =>
			Autenticado = autenticado;

		public void SetDataDeCriacao(DateTime dataDeCriacao) =>
			DataDeCriacao = dataDeCriacao;

		public void SetDataDeExpiracao(DateTime dataDeExpiracao) =>
			DataDeExpiracao = dataDeExpiracao;

		public void SetId(Guid id) =>
			Id = id;

		public void SetMensagem(string mensagem) =>
			Mensagem = mensagem;

		public void SetTokenDeAcesso(string tokenDeAcesso) =>
			TokenDeAcesso = tokenDeAcesso;

		public void SetUsuarioId(Guid usuarioId) =>
			UsuarioId = usuarioId;
	}
}

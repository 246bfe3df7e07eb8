/*
 * Setter-only contract for a token: it declares how each field is written but exposes no getters.
 */
using System;

namespace Melbevex.Domain.Entities.Tokens
{
	public interface IToken
	{
		void SetAutenticado(bool autenticado);
		void SetDataDeCriacao(DateTime dataDeCriacao);
		void SetDataDeExpiracao(DateTime dataDeExpiracao);
		void SetId(Guid id);
		void SetMensagem(string mensagem);
		void SetTokenDeAcesso(string tokenDeAcesso);
		void SetUsuarioId(Guid usuarioId);
	}
}

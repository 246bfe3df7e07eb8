/*
 * Stores each authentication result field through a chained With call that returns the same
 * builder, and Build passes them to the Token constructor in its parameter order. Token carries no
 * persistence attributes, so built objects are plain values.
 */
using Melbevex.Domain.Generic;
using System;

namespace Melbevex.Domain.Entities.Tokens.Builder
{
    /// <summary>
    /// Fluent builder for the Token record.
    /// </summary>
    public class TokenBuilder : IBaseBuilder<Token>
    {
		public bool Autenticado { get; private set; }

        public DateTime DataDeCriacao { get; private set; }
		
        public DateTime DataDeExpiracao { get; private set; }

        public Guid Id { get; private set; }

        public string Mensagem { get; private set; }

        public string TokenDeAcesso { get; private set; }
		
        public Guid UsuarioId { get; private set; }

		/// <summary>
		/// Arguments are positional and several share a type (two DateTime, two Guid, two string).
		/// Swapping DataDeCriacao and DataDeExpiracao, or Id and UsuarioId, would still compile but
		/// store the wrong values.
		/// </summary>
		public Token Build() => 
			new Token(
				Autenticado,
				DataDeCriacao,
				DataDeExpiracao,
				Id,
				Mensagem,
				TokenDeAcesso,
				UsuarioId
			);

		public TokenBuilder WithAutenticado(bool autenticado)
		{
			Autenticado = autenticado;
			return this;
		}

		public TokenBuilder WithDataDeCriacao(DateTime dataDeCriacao)
		{
			DataDeCriacao = dataDeCriacao;
			return this;
		}

		public TokenBuilder WithDataDeExpiracao(DateTime dataDeExpiracao)
		{
			DataDeExpiracao = dataDeExpiracao;
			return this;
		}

		public TokenBuilder WithId(Guid id)
		{
			Id = id;
			return this;
		}


		public TokenBuilder WithMensagem(string mensagem)
		{
			Mensagem = mensagem;
			return this;
		}

		public TokenBuilder WithTokenDeAcesso(string tokenDeAcesso)
		{
			TokenDeAcesso = tokenDeAcesso;
			return this;
		}

		public TokenBuilder WithUsuarioId(Guid usuarioId)
		{
			UsuarioId = usuarioId;
			return this;
		}

	}
}

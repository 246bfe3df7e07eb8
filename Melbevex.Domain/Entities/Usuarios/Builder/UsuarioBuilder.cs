/*
 * Collects user fields through chained With calls that each store one value and return the
 * builder, and Build passes them to the Usuario constructor. There is no field for Administrador,
 * DataDeAlteracao or the Conta navigation, so those come from the entity.
 */
using Melbevex.Domain.Generic;
using System;

namespace Melbevex.Domain.Entities.Usuarios.Builder
{
    public class UsuarioBuilder : IBaseBuilder<Usuario>
	{
		public string Apelido { get; private set; }

		public Guid ContaId { get; private set; }

		public DateTime? DataDeCadastro { get; private set; }

		public string Email { get; private set; }

		public Guid Id { get; private set; }

		public bool ManterConectado { get; private set; }

		public string Senha { get; private set; }

		public bool Sync { get; private set; }

		/// <summary>
		/// The order follows the constructor: Id, Email, Senha, DataDeCadastro, ContaId, Apelido,
		/// Sync, ManterConectado. Email, Senha and Apelido are all strings, so a swap would compile
		/// silently.
		/// </summary>
		public Usuario Build() =>
			new Usuario(Id, Email, Senha, DataDeCadastro, ContaId, Apelido, Sync, ManterConectado);

		public UsuarioBuilder WithApelido(string apelido)
		{
			Apelido = apelido;
			return this;
		}

		public UsuarioBuilder WithContaId(Guid contaId)
		{
			ContaId = contaId;
			return this;
		}

		public UsuarioBuilder WithDataDeCadastro(DateTime? dataDeCadastro)
		{
			DataDeCadastro = dataDeCadastro;
			return this;
		}

		public UsuarioBuilder WithEmail(string email)
		{
			Email = email;
			return this;
		}

		public UsuarioBuilder WithId(Guid id)
		{
			Id = id;
			return this;
		}

		public UsuarioBuilder WithManterConectado(bool manterConectado)
		{
			ManterConectado = manterConectado;
			return this;
		}

		public UsuarioBuilder WithSenha(string senha)
		{
			Senha = senha;
			return this;
		}

		public UsuarioBuilder WithSync(bool sync)
		{
			Sync = sync;
			return this;
		}
	}
}

/*
 * Holds a user row mapped by sqlite-net, with Id as primary key and ContaId as foreign key to
 * Conta, plus a one-to-one Conta navigation. The full constructor routes values through the
 * setters and finally stamps DataDeAlteracao with the current local time, whatever the caller had.
 */
using Melbevex.Domain.Entities.Contas;
using Melbevex.Domain.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace Melbevex.Domain.Entities.Usuarios
{
	public class Usuario : IUsuario, IEntity
	{
		public Usuario() { }

		public Usuario(
			Guid id,
			string email,
			string senha,
			DateTime? dataDeCadastro,
			Guid contaId,
			string apelido,
			bool sync,
			bool manterConectado
		)
		{
			SetId(id);
			SetDataDeCadastro(dataDeCadastro);
			SetContaId(contaId);
			SetApelido(apelido);
			SetEmail(email);
			SetSenha(senha);
			SetSync(sync);
			SetManterConectado(manterConectado);
			SetDataDeAlteracao(DateTime.Now);
		}

		/// <summary>
		/// Neither constructor nor any setter here writes this, so objects built with the full
		/// constructor keep it null.
		/// </summary>
		public bool? Administrador { get; set; }

		[MaxLength(120)]
		public string Apelido { get; set; }

		/// <summary>
		/// The constructor does not fill this; SQLiteNetExtensions populates it from ContaId when
		/// the user is read with its children.
		/// </summary>
		[OneToOne]
		public Conta Conta { get; set; }

		[ForeignKey(typeof(Conta))]
		public Guid ContaId { get; set; }

		public DateTime? DataDeAlteracao { get; set; }

		public DateTime? DataDeCadastro { get; set; }

		[MaxLength(120)]
		public string Email { get; set; }

		[PrimaryKey]
		public Guid Id { get; set; }

		public bool ManterConectado { get; set; }

		[MaxLength(35)]
		public string Senha { get; set; }

		public bool Sync { get; set; }

		public void SetApelido(string apelido) =>
			Apelido = apelido;

		public void SetContaId(Guid contaId) =>
			ContaId = contaId;

		public void SetDataDeAlteracao(DateTime? dataDeAlteracao) =>
			DataDeAlteracao = dataDeAlteracao;

		public void SetDataDeCadastro(DateTime? dataDeCadastro) =>
			DataDeCadastro = dataDeCadastro;

		public void SetEmail(string email) =>
			Email = email;

		public void SetId(Guid id) =>
			Id = id;

		public void SetManterConectado(bool manterConectado) =>
			ManterConectado = manterConectado;

		public void SetSenha(string senha) =>
			Senha = senha;

		public void SetSync(bool sync) =>
			Sync = sync;
	}
}

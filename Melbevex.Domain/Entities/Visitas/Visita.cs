/*
 * Holds a visit record that extends AbstractBaseEntity and is mapped by sqlite-net. It ties a
 * user, an account, a prescriber and an observation type to a date, notes and optional
 * coordinates. The full constructor calls one setter per argument. Prescritor and TipoDeObservacao
 * are navigation objects that SQLiteNetExtensions fills on cascade reads, while UsuarioId has a
 * foreign key but no navigation property.
 */
using Melbevex.Domain.Entities.Contas;
using Melbevex.Domain.Entities.Prescritores;
using Melbevex.Domain.Entities.TipoDeObservacoes;
using Melbevex.Domain.Entities.Usuarios;
using Melbevex.Domain.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace Melbevex.Domain.Entities.Visitas
{
    public class Visita : AbstractBaseEntity, IVisita, IEntity
	{
		public Visita() { }

		public Visita(
			Guid id,
			Guid usuarioId,
			Guid contaId,
			DateTime dataDaVisita,
			DateTime dataDeCadastro,
			string observacoes,
			Guid prescritorId,
			bool sync,
			Guid tipoDeObservacaoId,
			Guid? usuarioDeCadastroId,
			Guid? usuarioDeExclusaoId,
			bool? excluido,
			DateTime? dataDeAlteracao,
			double? latitude,
			double? longitude
		)
		{
			SetId(id);
			SetContaId(contaId);
			SetDataDaVisita(dataDaVisita);
			SetDataDeCadastro(dataDeCadastro);
			SetObservacoes(observacoes);
			SetPrescritorId(prescritorId);
			SetSync(sync);
			SetTipoDeObservacaoId(tipoDeObservacaoId);
			SetUsuarioId(usuarioId);
			SetDataDeAlteracao(dataDeAlteracao);
			SetUsuarioDeCadastroId(usuarioDeCadastroId);
			SetUsuarioDeExclusaoId(usuarioDeExclusaoId);
			// Runs after the other setters, but this constructor never sets DataDeExclusao, so it
			// is still null and a null excluido resolves to false; pass true explicitly to build a
			// deleted visit.
			SetExcluido(excluido);
			SetLatitude(latitude);
			SetLongitude(longitude);
		}

		public void SetLongitude(double? longitude) =>
			Longitude = longitude;

		public void SetLatitude(double? latitude) =>
			Latitude = latitude;


		[ForeignKey(typeof(Conta))]
		public Guid ContaId { get; set; }

		public DateTime DataDaVisita { get; set; }
	
		public double? Latitude { get; set; }
		
		public double? Longitude { get; set; }
	
		/// <summary>
		/// The notes column is declared with a 250-character maximum.
		/// </summary>
		[MaxLength(250)]
		public string Observacoes { get; set; }

		/// <summary>
		/// Only reads cascade, so inserting or updating a visit does not save the prescriber
		/// object; the link is stored through PrescritorId.
		/// </summary>
		[OneToOne(CascadeOperations = CascadeOperation.CascadeRead)]
		public Prescritor Prescritor { get; set; }

		[ForeignKey(typeof(Prescritor))]
		public Guid PrescritorId { get; set; }

		public bool Sync { get; set; }
		
		[OneToOne(CascadeOperations = CascadeOperation.CascadeRead)]
		public TipoDeObservacao TipoDeObservacao { get; set; }

		[ForeignKey(typeof(TipoDeObservacao))]
		public Guid TipoDeObservacaoId { get; set; }

		[ForeignKey(typeof(Usuario))]
		public Guid UsuarioId { get; set; }

		public void SetContaId(Guid contaId) =>
			ContaId = contaId;

		public void SetDataDaVisita(DateTime dataDaVisita) =>
			DataDaVisita = dataDaVisita;

		public void SetObservacoes(string observacoes) =>
			Observacoes = observacoes;

		public void SetPrescritorId(Guid prescritorId) =>
			PrescritorId = prescritorId;

		public void SetSync(bool sync) =>
			Sync = sync;

		public void SetTipoDeObservacaoId(Guid tipoDeObservacaoId) =>
			TipoDeObservacaoId = tipoDeObservacaoId;

		public void SetUsuarioId(Guid usuarioId) =>
			UsuarioId = usuarioId;
	}
}

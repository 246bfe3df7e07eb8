/*
 * Collects every field of a visit through chained With calls that each store one value and return
 * the same builder. These include the coordinates, the observation type and the users who created
 * or deleted it. Build passes them positionally to the fifteen-parameter Visita constructor.
 * Fields left unset pass their defaults: Guid.Empty for the required keys, null for the nullable
 * ones and DateTime.MinValue for the two required dates.
 */
using Melbevex.Domain.Generic;
using System;

namespace Melbevex.Domain.Entities.Visitas.Builder
{
    public class VisitaBuilder : IBaseBuilder<Visita>
	{
		public Guid ContaId { get; private set; }

		public DateTime DataDaVisita { get; private set; }

		public DateTime? DataDeAlteracao { get; private set; }

		public DateTime DataDeCadastro { get; private set; }

		public DateTime? DataDeExclusao { get; private set; }

		/// <summary>
		/// Null lets the entity decide; since the Visita constructor never sets a deletion date, a
		/// null here yields Excluido false.
		/// </summary>
		public bool? Excluido { get; private set; }

		public Guid Id { get; private set; }

		/// <summary>
		/// Either coordinate may stay null; the entity stores both as given.
		/// </summary>
		public double? Latitude { get; private set; }

		public double? Longitude { get; private set; }

		public string Observacoes { get; private set; }

		public Guid PrescritorId { get; private set; }

		public bool Sync { get; private set; }

		public Guid TipoDeObservacaoId { get; private set; }

		public Guid? UsuarioDeCadastroId { get; private set; }

		public Guid? UsuarioDeExclusaoId { get; private set; }

		public Guid UsuarioId { get; private set; }

		/// <summary>
		/// Order matters: usuarioId comes second, right after Id, and several neighbours share a
		/// type. A swap among the Guid or DateTime arguments would compile but store values in the
		/// wrong columns.
		/// </summary>
		public Visita Build() =>
			new Visita(
				Id,
				UsuarioId,
				ContaId,
				DataDaVisita,
				DataDeCadastro,
				Observacoes,
				PrescritorId,
				Sync,
				TipoDeObservacaoId,
				UsuarioDeCadastroId,
				UsuarioDeExclusaoId,
				Excluido,
				DataDeAlteracao,
				Latitude,
				Longitude
			);

		public VisitaBuilder WithContaId(Guid contaId)
		{
			ContaId = contaId;
			return this;
		}

		public VisitaBuilder WithDataDaVisita(DateTime dataDaVisita)
		{
			DataDaVisita = dataDaVisita;
			return this;
		}

		public VisitaBuilder WithDataDeAlteracao(DateTime? dataDeAlteracao)
		{
			DataDeAlteracao = dataDeAlteracao;
			return this;
		}

		public VisitaBuilder WithDataDeCadastro(DateTime dataDeCadastro)
		{
			DataDeCadastro = dataDeCadastro;
			return this;
		}

		public VisitaBuilder WithExcluido(bool? excluido)
		{
			Excluido = excluido;
			return this;
		}

		public VisitaBuilder WithId(Guid id)
		{
			Id = id;
			return this;
		}

		public VisitaBuilder WithLatitude(double? latitude)
		{
			Latitude = latitude;
			return this;
		}

		public VisitaBuilder WithLongitude(double? longitude)
		{
			Longitude = longitude;
			return this;
		}

		public VisitaBuilder WithObservacoes(string observacoes)
		{
			Observacoes = observacoes;
			return this;
		}

		public VisitaBuilder WithPrescritorId(Guid prescritorId)
		{
			PrescritorId = prescritorId;
			return this;
		}

		public VisitaBuilder WithSync(bool sync)
		{
			Sync = sync;
			return this;
		}

		public VisitaBuilder WithTipoDeObservacaoId(Guid tipoDeObservacaoId)
		{
			TipoDeObservacaoId = tipoDeObservacaoId;
			return this;
		}

		public VisitaBuilder WithUsuarioDeCadastroId(Guid? usuarioDeCadastroId)
		{
			UsuarioDeCadastroId = usuarioDeCadastroId;
			return this;
		}

		public VisitaBuilder WithUsuarioDeExclusaoId(Guid? usuarioDeExclusaoId)
		{
			UsuarioDeExclusaoId = usuarioDeExclusaoId;
			return this;
		}

		public VisitaBuilder WithUsuarioId(Guid usuarioId)
		{
			UsuarioId = usuarioId;
			return this;
		}
	}
}

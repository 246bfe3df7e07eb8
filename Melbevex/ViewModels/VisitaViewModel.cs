/*
 * A visit record as listed and mapped from visit DTOs. It carries when the visit took place, its
 * observation text and type, the prescriber and user, an optional scheduling link, optional
 * coordinates and a sync flag. None of its properties raise change notifications.
 */
using System;
using Melbevex.Applications.Generic;
using Melbevex.Applications.Services.Prescritores;
using Melbevex.Applications.Services.Prescritores.Dtos;
using Melbevex.Applications.Services.Visitas;
using Melbevex.ViewModels.Visita;


namespace Melbevex.ViewModels
{
    public class VisitaViewModel : BaseEntityDto
    {
        public Guid? AgendamentoId { get; set; }

        public Guid ContaId { get; set; }

        /// <summary>
        /// ListagemDeVisitaViewModel sorts its first page by this date.
        /// </summary>
        public DateTime DataDaVisita { get; set; }

        public string Observacoes { get; set; }

        /// <summary>
        /// Both the nested objects and their ids are carried; nothing here keeps each pair equal.
        /// </summary>
        public PrescritorViewModel Prescritor { get; set; }

        public Guid PrescritorId { get; set; }

        public TipoDeObservacaoViewModel TipoDeObservacao { get; set; }

        public Guid TipoDeObservacaoId { get; set; }

        public Guid UsuarioId { get; set; }

        public bool Sync { get; set; }

        public double? Latitude { get; set; }
        public double? Longitude { get; set; }

    }
}

/*
 * Carries one appointment between the service and its callers. A null VisitaId marks an
 * appointment without a visit, and Prescritor is not read when building entities.
 */
using Melbevex.Applications.Generic;
using Melbevex.Applications.Services.Prescritores.Dtos;
using System;

namespace Melbevex.Applications.Services.Agendamentos.Dtos
{
    public class AgendamentoDto : BaseEntityDto
    {
        public Guid ContaId { get; set; }

        public DateTime DataDoAgendamento { get; set; }

        public PrescritorDto Prescritor { get; set; }

        public Guid PrescritorId { get; set; }

        public Guid UsuarioId { get; set; }

        public Guid? VisitaId { get; set; }

        public bool Sync { get; set; }
    }
}

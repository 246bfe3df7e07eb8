/*
 * Contract for scheduling records that adds date, Prescritor and Usuario members to the shared
 * IEntity members.
 */
using Melbevex.Domain.Entities.Prescritores;
using Melbevex.Domain.Generic;
using System;

namespace Melbevex.Domain.Entities.Agendamentos
{
    public interface IAgendamento: IEntity
    {       
        DateTime DataDoAgendamento { get; }
        Prescritor Prescritor { get; }
        Guid PrescritorId { get; }
        Guid UsuarioId { get; }

        void SetDataDoAgendamento(DateTime dataDoAgendamento);

        /// <summary>
        /// Takes the whole object, while SetPrescritorId takes only the key.
        /// </summary>
        void SetPrescritor(Prescritor prescritor);

        void SetUsuarioId(Guid usuarioId);

        void SetPrescritorId(Guid prescritorId);
    }
}

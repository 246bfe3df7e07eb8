/*
 * Extends the base repository contract for Visita with GetUltimasVisitas, which takes a user id, a
 * prescritor id and a count.
 */
using Melbevex.Data.Repository.Visitas;
using Melbevex.Domain.Entities.Prescritores;
using Melbevex.Domain.Entities.Visitas;
using SQLite;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;

namespace Melbevex.Data.Repository.Visitas
{
    public interface IVisitaRepository : Generic.IBaseRepository<Visita>
    {
        List<Visita> GetUltimasVisitas(Guid usuarioId, Guid prescritorId, int quantidade);
    }
}

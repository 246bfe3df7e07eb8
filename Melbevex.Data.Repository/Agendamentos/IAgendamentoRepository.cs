/*
 * Declares data access for Agendamento on top of the shared base repository: counting and listing
 * with an optional filter expression and prescritor value, a paged listing with child records,
 * list insert-or-update, and fetching and marking records for sync.
 */
using Melbevex.Domain.Entities.Agendamentos;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Melbevex.Data.Repository.Agendamentos
{
    public interface IAgendamentoRepository : Generic.IBaseRepository<Agendamento>
    {
        int CountAll(Expression<Func<Agendamento, bool>> param = null, string prescritor = null);
        List<Agendamento> GetAll(Guid usuarioId, Expression<Func<Agendamento, bool>> param = null, string prescritor = null);
        List<Agendamento> GetAllWithChildrens(Guid usuarioId, Expression<Func<Agendamento, bool>> param = null, string prescritor = null, int page = 0, int pageSize = 0);
        void InsertOrUpdate(List<Agendamento> entity);
        List<Agendamento> GetAllDataSync(Guid usuarioId);
        void SetStatusSincronizado(List<Guid> list);
    }
}

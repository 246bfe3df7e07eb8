/*
 * Declares Prescritor data access: a paged per-user listing with an optional filter, lookup with
 * child records, a filtered count and list insert-or-update. For sync it queries, per account, the
 * addresses, best hours and phones to send, and then marks sent records.
 */
using Melbevex.Domain.Entities.Enderecos;
using Melbevex.Domain.Entities.HorariosPrescritores;
using Melbevex.Domain.Entities.Prescritores;
using Melbevex.Domain.Entities.Telefones;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Melbevex.Data.Repository.Prescritores
{
    public interface IPrescritorRepository : Generic.IBaseRepository<Prescritor>
    {
        List<Prescritor> GetAllPaginado(Guid usuarioId, Expression<Func<Prescritor, bool>> param = null, int page = 0, int pageSize = 0);
        Prescritor GetByIdWithChildren(Guid prescritorId);
        int CountPrescritores(Expression<Func<Prescritor, bool>> param = null);
        List<Endereco> GetEnderecosParaSync(Guid contaId);
        List<HorarioPrescritor> GetMelhoresHorariosParaSync(Guid contaId);
        List<Telefone> GetTelfonesParaSync(Guid contaId);
        void InsertOrUpdate(List<Prescritor> entity);
        /// <summary>
        /// The four id lists are, in parameter order, prescritores, phones, addresses and best
        /// hours.
        /// </summary>
        void SetStatusSincronizado(List<Guid> listaDePrescritor, List<Guid> listaDeTelefone, List<Guid> listaDeEndereco, List<Guid> listaMelhorHorario);
    }
}

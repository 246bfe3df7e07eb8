/*
 * Keeps Prescritor records and their linked Telefone, Endereco and HorarioPrescritor rows in one
 * SQLite database through sqlite-net. Writes save the child objects held in a Prescritor's
 * navigation properties together with the parent row. GetByIdWithChildren fills those properties
 * back in from their stored Ids. Rows carry a Sync flag: the ParaSync queries list a conta's
 * flagged children, and SetStatusSincronizado clears the flag for given Id lists. Most methods
 * lock on a static object shared by all instances; CountPrescritores, the ParaSync queries and
 * SetStatusSincronizado do not take the lock.
 */
using Melbevex.Data.Repository.Enderecos;
using Melbevex.Domain.Entities.Enderecos;
using Melbevex.Domain.Entities.HorariosPrescritores;
using Melbevex.Domain.Entities.Prescritores;
using Melbevex.Domain.Entities.Telefones;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Melbevex.Data.Repository.Prescritores
{
    public class PrescritorRepository : IPrescritorRepository
    {
        private static object _locker = new object();
              
        private SQLiteConnection _connection;

        public PrescritorRepository(SQLiteConnection connection)
        {
            _connection = connection;

            // Only the Prescritor table is probed. When it has no columns, the phone, address and
            // schedule tables are created together with it.
            var prescritor = _connection.GetTableInfo("Prescritor");            

            if (prescritor.Count == 0)
            {
                _connection.CreateTable<Telefone>();
                _connection.CreateTable<Endereco>();
                _connection.CreateTable<HorarioPrescritor>();
                _connection.CreateTable<Prescritor>();
            }
        }

        public List<Prescritor> GetAll(Guid usuarioId, Expression<Func<Prescritor, bool>> param = null)
        {
            lock (_locker)
            {
                // The usuarioId filter applies only when no predicate is given. A supplied
                // predicate replaces it, so the predicate must filter by user itself if that is
                // needed.
                if (param == null)
                {
                    param = x => x.UsuarioId == usuarioId;
                }

                return _connection.Table<Prescritor>().Where(param)
                                                      .OrderBy(x => x.Nome)
                                                      .ToList();
            }
        }

        public List<Prescritor> GetAllPaginado(Guid usuarioId, Expression<Func<Prescritor, bool>> param = null, int page = 0, int pageSize = 0)
        {
            lock (_locker)
            {
                if (param == null)
                {
                    param = x => x.UsuarioId == usuarioId;
                }

                // Page is zero-based: page 2 with pageSize 20 skips 40 rows ordered by Nome and
                // returns rows 41 to 60.
                return _connection.Table<Prescritor>().Where(param)
                                                      .OrderBy(x => x.Nome)
                                                      .Skip(page * pageSize)
                                                      .Take(pageSize)
                                                      .ToList();
            }
        }

        /// <summary>
        /// Null when no Prescritor has this Id.
        /// </summary>
        public Prescritor GetById(Guid prescritorId)
        {
            lock (_locker)
            {
                return _connection.Table<Prescritor>().Where(x => x.Id == prescritorId)
                                                      .FirstOrDefault();
            }
        }

        public Prescritor GetByIdWithChildren(Guid prescritorId)
        {
            lock (_locker)
            {
                // Returns null when no Prescritor has this Id.
                var result = _connection.Table<Prescritor>().Where(x => x.Id == prescritorId)
                                                            .FirstOrDefault();
                if (result == null)
                    return null;

                // Phones are looked up only when their nullable foreign key is set. A key that
                // points at no row leaves the property null.
                if (result.TelefoneId.HasValue)
                    result.Telefone = _connection.Table<Telefone>().Where(x => x.Id == result.TelefoneId).FirstOrDefault();

                if (result.CelularId.HasValue)
                    result.Celular = _connection.Table<Telefone>().Where(x => x.Id == result.CelularId).FirstOrDefault();

                if (result.TelefoneResidencialId.HasValue)
                    result.TelefoneResidencial = _connection.Table<Telefone>().Where(x => x.Id == result.TelefoneResidencialId).FirstOrDefault();

                // Addresses are queried without a HasValue check, and so is the schedule below.
                // FirstOrDefault leaves the property null when no row matches.
                result.EnderecoComercial = _connection.Table<Endereco>().Where(x => x.Id == result.EnderecoComercialId).FirstOrDefault();
                result.EnderecoResidencial = _connection.Table<Endereco>().Where(x => x.Id == result.EnderecoResidencialId).FirstOrDefault();

                // MelhoresHorariosId is matched against HorarioPrescritor.Id, so FirstOrDefault
                // yields at most one schedule row.
                result.MelhoresHorarios = _connection.Table<HorarioPrescritor>().Where(x => x.Id == result.MelhoresHorariosId).FirstOrDefault();

                return result;
            }
        }

        public int CountPrescritores(Expression<Func<Prescritor, bool>> param = null)
        {
            // A null predicate is replaced by one that is always true, so every Prescritor is
            // counted.
            return _connection.Table<Prescritor>().Where(param ?? (x => true)).Count();
        }

        public List<Endereco> GetEnderecosParaSync(Guid contaId)
        {
            // Collects this conta's addresses that are still flagged for sync.
            var result = _connection.Table<Endereco>().Where(x => x.ContaId == contaId && x.Sync == true).ToList();
            foreach(var item in result)
            {
                // An EstadoId of 0 becomes null only in the returned objects; the stored rows keep
                // 0.
                item.EstadoId = item.EstadoId == 0 ? null : item.EstadoId;
            }

            return result;
        }

        public List<HorarioPrescritor> GetMelhoresHorariosParaSync(Guid contaId)
        {
            // Uses the same ContaId and Sync filter as the address query, with no post-processing.
            return _connection.Table<HorarioPrescritor>().Where(x => x.ContaId == contaId && x.Sync == true).ToList();
        }

        public List<Telefone> GetTelfonesParaSync(Guid contaId)
        {
            return _connection.Table<Telefone>().Where(x => x.ContaId == contaId && x.Sync == true).ToList();
        }

        public bool Insert(Prescritor entity)
        {
            lock (_locker)
            {
                // Children are inserted before the Prescritor row, each only when its property is
                // not null. Plain Insert is used, so a child whose key already exists is not
                // overwritten.
                if (entity.Telefone != null)
                    _connection.Insert(entity.Telefone);

                if (entity.Celular != null)
                    _connection.Insert(entity.Celular);

                if (entity.TelefoneResidencial != null)
                    _connection.Insert(entity.TelefoneResidencial);

                if (entity.EnderecoResidencial != null)
                    _connection.Insert(entity.EnderecoResidencial);

                if (entity.EnderecoComercial != null)
                    _connection.Insert(entity.EnderecoComercial);

                if (entity.MelhoresHorarios != null)
                    _connection.Insert(entity.MelhoresHorarios);

                // Returns true once the calls return; the row count from Insert is not checked.
                _connection.Insert(entity);
                return true;
            }
        }

        public bool InsertOrUpdate(Prescritor entity)
        {
            lock (_locker)
            {
                // Children are upserted like in the list overload and Update, so an existing
                // child row is replaced.
                if (entity.Telefone != null)
                    _connection.InsertOrReplace(entity.Telefone);

                if (entity.Celular != null)
                    _connection.InsertOrReplace(entity.Celular);

                if (entity.TelefoneResidencial != null)
                    _connection.InsertOrReplace(entity.TelefoneResidencial);

                if (entity.EnderecoResidencial != null)
                    _connection.InsertOrReplace(entity.EnderecoResidencial);

                if (entity.EnderecoComercial != null)
                    _connection.InsertOrReplace(entity.EnderecoComercial);

                if (entity.MelhoresHorarios != null)
                    _connection.InsertOrReplace(entity.MelhoresHorarios);

                // Only the parent's result decides the return value; child results are not
                // checked.
                return _connection.InsertOrReplace(entity) != -1;
            }
        }

        public void InsertOrUpdate(List<Prescritor> entity)
        {
            lock (_locker)
            {
                // Here the parent row is written before its children, the reverse of the
                // single-entity overload. Nothing is returned.
                foreach (var item in entity)
                {
                     _connection.InsertOrReplace(item);

                    if (item.Telefone != null)
                        _connection.InsertOrReplace(item.Telefone);

                    if (item.Celular != null)
                        _connection.InsertOrReplace(item.Celular);

                    if (item.TelefoneResidencial != null)
                        _connection.InsertOrReplace(item.TelefoneResidencial);

                    if (item.EnderecoResidencial != null)
                        _connection.InsertOrReplace(item.EnderecoResidencial);

                    if (item.EnderecoComercial != null)
                        _connection.InsertOrReplace(item.EnderecoComercial);

                    if (item.MelhoresHorarios != null)
                        _connection.InsertOrReplace(item.MelhoresHorarios);
                }                
            }
        }

        public bool Remove(Prescritor entity)
        {
            lock (_locker)
            {
                // Deletes the Prescritor row by primary key only; its phone, address and schedule
                // rows stay in their tables.
                return _connection.Delete<Prescritor>(entity) != -1;
            }
        }

        public bool RemoveAll(List<Prescritor> entities)
        {
            lock (_locker)
            {
                // Returns false at the first -1, with earlier deletions kept. An empty list
                // returns true.
                foreach (var item in entities)
                {
                    var result = _connection.Delete<Prescritor>(item);
                    if (result == -1)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Clears Sync for each table whose Id list is not empty; an empty list runs no statement
        /// for that table.
        /// </summary>
        public void SetStatusSincronizado(List<Guid> listaDePrescritor, List<Guid> listaDeTelefone, List<Guid> listaDeEndereco, List<Guid> listaMelhorHorario)
        {
            if (listaDePrescritor.Count > 0)
            {
                // One ? placeholder is built per Id, and each Guid is bound as its ToString()
                // text. Three Ids give IN (?,?,?) with three string arguments.
                _connection.Execute("UPDATE Prescritor SET Sync=0 WHERE Id IN (" + string.Join(",", listaDePrescritor.Select(x => "?")) + ")", listaDePrescritor.Select(x => (object)x.ToString()).ToArray());
            }

            if (listaDeTelefone.Count > 0)
            {
                _connection.Execute("UPDATE Telefone SET Sync=0 WHERE Id IN (" + string.Join(",", listaDeTelefone.Select(x => "?")) + ")", listaDeTelefone.Select(x => (object)x.ToString()).ToArray());
            }


            if (listaDeEndereco.Count > 0)
            {
                _connection.Execute("UPDATE Endereco SET Sync=0 WHERE Id IN (" + string.Join(",", listaDeEndereco.Select(x => "?")) + ")", listaDeEndereco.Select(x => (object)x.ToString()).ToArray());
            }


            if (listaMelhorHorario.Count > 0)
            {
                _connection.Execute("UPDATE HorarioPrescritor SET Sync=0 WHERE Id IN (" + string.Join(",", listaMelhorHorario.Select(x => "?")) + ")", listaMelhorHorario.Select(x => (object)x.ToString()).ToArray());
            }
        }

        public bool Update(Prescritor entity)
        {
            lock (_locker)
            {
                // Children are upserted, so new phones or addresses get rows. The parent uses
                // Update, which changes an existing Prescritor row and does not insert a missing
                // one.
                if (entity.Telefone != null)
                    _connection.InsertOrReplace(entity.Telefone);

                if (entity.Celular != null)
                    _connection.InsertOrReplace(entity.Celular);

                if (entity.TelefoneResidencial != null)
                    _connection.InsertOrReplace(entity.TelefoneResidencial);

                if (entity.EnderecoResidencial != null)
                    _connection.InsertOrReplace(entity.EnderecoResidencial);

                if (entity.EnderecoComercial != null)
                    _connection.InsertOrReplace(entity.EnderecoComercial);

                if (entity.MelhoresHorarios != null)
                    _connection.InsertOrReplace(entity.MelhoresHorarios);

                return _connection.Update(entity) != -1;
            }
        }
    }
}

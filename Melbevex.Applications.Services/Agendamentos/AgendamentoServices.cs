/*
 * Application service for appointments over a SQLite connection. DTOs are turned into Agendamento
 * entities by the builder in MontarEntidade and handed to AgendamentoRepository, and query results
 * are mapped back to DTOs with AutoMapper. The list and count queries widen the filter's dates to
 * whole days before querying, and the list, count and sync queries are scoped to one user. The
 * connection passed in is shared with the repository and closed by Dispose, so the service should
 * not be used after disposal. The sync helpers return raw entities, mark rows as synchronized and
 * list Id/DataDeAlteracao pairs for exchange with the app.
 */
using Melbevex.Applications.Services.Agendamentos.Dtos;
using Melbevex.Applications.Services.Sincronizacoes.Dtos;
using Melbevex.CrossCutting.Exeptions;
using Melbevex.Data.Repository.Agendamentos;
using Melbevex.Domain.Entities.Agendamentos;
using Melbevex.Domain.Entities.Agendamentos.Builder;
using AutoMapper;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melbevex.Applications.Services.Agendamentos
{
    public class AgendamentoServices : Generic.IBaseService<AgendamentoDto, Agendamento, FiltroAgendamentoDto>, IDisposable
    {
        #region Atributos
        private readonly SQLiteConnection _context;
        private readonly AgendamentoRepository _repository;
        #endregion

        #region Construtores
        public AgendamentoServices(SQLiteConnection context)
        {
            _context = context;
            // The repository works on the same connection, so closing it in Dispose also ends the
            // repository's access.
            _repository = new AgendamentoRepository(_context);
        }
        #endregion

        #region Comandos
        public bool Add(AgendamentoDto dto = null)
        {
            // Validation runs before the entity is built, so a null dto or an empty PrescritorId
            // raises AppException and nothing is inserted. AddOrEdit and Edit do not call this
            // check.
            ValidarDto(dto);
            Agendamento agendamento = MontarEntidade(dto);
            return _repository.Insert(agendamento);
        }

        public bool AddOrEdit(AgendamentoDto dto)
        {
            return _repository.InsertOrUpdate(MontarEntidade(dto));
        }

        public void AddOrEditAll(List<Agendamento> agendamentos)
        {
            _repository.InsertOrUpdate(agendamentos);
        }

        public void Dispose()
        {
            _context.Close();
        }

        public bool Edit(AgendamentoDto dto)
        {
            Agendamento agendamento = MontarEntidade(dto);
            return _repository.Update(agendamento);
        }
        #endregion

        #region Consultas
        public List<AgendamentoDto> GetAll(Guid usuarioId, FiltroAgendamentoDto filtroDto = null)
        {
            // No filter means no date limit.
            filtroDto = filtroDto ?? new FiltroAgendamentoDto { DataInicial = DateTime.MinValue, DataFinal = DateTime.MaxValue };
            // Widens the range to whole days and writes the result back into the caller's filter
            // object. A final time of 09:00 becomes 23:59:59 of that day, and an initial time of
            // 14:30 becomes 00:00:00. DateTime.MaxValue stays valid as 23:59:59 of its last day.
            filtroDto.DataFinal = new DateTime(filtroDto.DataFinal.Year, filtroDto.DataFinal.Month, filtroDto.DataFinal.Day, 23, 59, 59);
            filtroDto.DataInicial = new DateTime(filtroDto.DataInicial.Year, filtroDto.DataInicial.Month, filtroDto.DataInicial.Day, 0, 0, 0);

            // && binds tighter than ||, so besides appointments with no VisitaId this also keeps
            // appointments that have a visit but are still unsynced (Sync false). Prescritor is
            // passed on separately as text.
            var list = _repository.GetAll(usuarioId, x => x.UsuarioId == usuarioId && 
                                                        (x.DataDoAgendamento >= filtroDto.DataInicial && x.DataDoAgendamento <= filtroDto.DataFinal &&
                                                        (x.VisitaId == null || x.UsuarioId == usuarioId && x.Sync == false)), filtroDto.Prescritor);
            // Callers always get a list, never null, even when the repository returns nothing.
            if (list == null || list.Count <= 0)
            {
                return new List<AgendamentoDto>();
            }
            return Mapper.Map<List<Agendamento>, List<AgendamentoDto>>(list);
        }

        /// <summary>
        /// Uses the same day widening and predicate as GetAllWithChildrens, so the count matches the
        /// paged list.
        /// </summary>
        public int CountAgendamentos(Guid usuarioId, FiltroAgendamentoDto filtroDto)
        {
            // There is no null fallback here, so callers must pass a filter, and it is modified in
            // place as in GetAll.
            filtroDto.DataFinal = new DateTime(filtroDto.DataFinal.Year, filtroDto.DataFinal.Month, filtroDto.DataFinal.Day, 23, 59, 59);
            filtroDto.DataInicial = new DateTime(filtroDto.DataInicial.Year, filtroDto.DataInicial.Month, filtroDto.DataInicial.Day, 0, 0, 0);

            return _repository.CountAll(x => x.UsuarioId == usuarioId &&
                                                        x.DataDoAgendamento >= filtroDto.DataInicial && x.DataDoAgendamento <= filtroDto.DataFinal &&
                                                        x.VisitaId == null, filtroDto.Prescritor);
        }

        /// <summary>
        /// Stricter than GetAll: any appointment with a VisitaId is left out. page and pageSize go
        /// to the repository unchanged for paging.
        /// </summary>
        public List<AgendamentoDto> GetAllWithChildrens(Guid usuarioId, FiltroAgendamentoDto filtroDto = null, int page = 0, int pageSize = 0)
        {
            filtroDto = filtroDto ?? new FiltroAgendamentoDto { DataInicial = DateTime.MinValue, DataFinal = DateTime.MaxValue };
            filtroDto.DataFinal = new DateTime(filtroDto.DataFinal.Year, filtroDto.DataFinal.Month, filtroDto.DataFinal.Day, 23, 59, 59);
            filtroDto.DataInicial = new DateTime(filtroDto.DataInicial.Year, filtroDto.DataInicial.Month, filtroDto.DataInicial.Day, 0, 0, 0);

            var list = _repository.GetAllWithChildrens(usuarioId, x => x.UsuarioId == usuarioId && x.DataDoAgendamento >= filtroDto.DataInicial && x.DataDoAgendamento <= filtroDto.DataFinal &&
                                                         x.VisitaId == null, filtroDto.Prescritor, page, pageSize);
            return Mapper.Map<List<Agendamento>, List<AgendamentoDto>>(list);
        }

        public AgendamentoDto GetById(Guid id)
        {
            return Mapper.Map<Agendamento, AgendamentoDto>(_repository.GetById(id));
        }

        public List<Agendamento> GetDataSync(Guid usuarioId)
        {
            // Returns entities rather than DTOs, and null from the repository becomes an empty
            // list.
            var list = _repository.GetAllDataSync(usuarioId);

            if (list == null || list.Count <= 0)
            {
                return new List<Agendamento>();
            }
            return list;
        }
        #endregion

        #region Metodos
        public Agendamento MontarEntidade(AgendamentoDto dto)
        {
            // A DTO without a change date gets the current local time, so Edit and AddOrEdit stamp
            // records whose caller left DataDeAlteracao empty. The nested Prescritor object is not
            // copied; only PrescritorId is.
            return new AgendamentoBuilder()
            .WithContaId(dto.ContaId)
            .WithDataDoAgendamento(dto.DataDoAgendamento)
            .WithPrescritorId(dto.PrescritorId)
            .WithUsuarioId(dto.UsuarioId)
            .WithVisitaId(dto.VisitaId)
            .WithDataDeCadastro(dto.DataDeCadastro)
            .WithDataDeAlteracao(dto.DataDeAlteracao ?? DateTime.Now)
            .WithDataDeExclusao(dto.DataDeExclusao)
            .WithExcluido(dto.Excluido)
            .WithId(dto.Id)
            .WithUsuarioDeCadastroId(dto.UsuarioDeCadastroId)
            .WithUsuarioDeExclusaoId(dto.UsuarioDeExclusaoId)
            .WithSync(dto.Sync)
            .Build();
        }

        public void SetStatusSincronizado(List<Guid> list)
        {
            // An empty list skips the repository call.
            if (list.Count > 0)
            {
                _repository.SetStatusSincronizado(list);
            }
        }

        private void ValidarDto(AgendamentoDto dto)
        {
            // Guid.Empty counts as missing, so a default-constructed dto fails here.
            if (dto == null || dto.PrescritorId == Guid.Empty)
            {
                throw new AppException("O Prescritor deve ser preenchido.");
            }
        }

        public SincronizacaoDataSynDto GetAgendamentosDoApp(Guid usuarioId, DateTime enviarRegistrosSuperioresA)
        {
            // Filters on the appointment date, strictly after the cutoff, not on the change date.
            // Only Id and DataDeAlteracao are sent back for each match.
            var listModel = _repository.GetAll(usuarioId, x => x.DataDoAgendamento > enviarRegistrosSuperioresA && usuarioId == x.UsuarioId)
                              .Select(x => new DataSyncDto
                              {
                                  Id = x.Id,
                                  DataDeAlteracao = x.DataDeAlteracao,
                              }).ToList();

            return new SincronizacaoDataSynDto
            {
                UsuarioId = usuarioId,
                DataSync = listModel
            };
        }
        #endregion
    }
}

/*
 * Maps visits between VisitaDto and the Visita entity and queries them through VisitaRepository on
 * a shared SQLite connection. The list, count and paged queries first widen the filter's dates to
 * whole days, writing the new values back into the caller's VisitaFiltroDto. They then pass the
 * prescriber text to the repository separately. Other reads return a prescriber's last
 * observations and last visit date. GetVisitasDoApp and SetStatusSincronizado support
 * synchronization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melbevex.Data.Repository.Visitas;
using SQLite;
using Melbevex.Domain.Entities.Visitas;
using Melbevex.Applications.Services.Visitas.Dtos;
using Melbevex.Applications.Generic;
using AutoMapper;
using Melbevex.Domain.Entities.Visitas.Builder;
using Melbevex.Applications.Services.Sincronizacoes.Dtos;

namespace Melbevex.Applications.Services.Visitas
{
    public class VisitaServices : IBaseService<VisitaDto, Visita, VisitaFiltroDto>
    {
        private readonly SQLiteConnection _context;
        private readonly VisitaRepository _repository;

        public VisitaServices(SQLiteConnection context)
        {
            _context = context;
            _repository = new VisitaRepository(_context);
        }

        public bool Add(VisitaDto dto)
        {
            return _repository.Insert(MontarEntidade(dto));
        }

        public bool AddOrEdit(Visita visita)
        {
            return _repository.InsertOrUpdate(visita);
        }

        public void AddOrEditAll(List<Visita> visitas)
        {
            _repository.InsertOrUpdate(visitas);
        }

        public void Dispose()
        {
            // Closes the connection for every service that shares it.
            _context.Close();
        }

        public bool Edit(VisitaDto dto)
        {
            return _repository.Update(MontarEntidade(dto));
        }

        public List<VisitaDto> GetAll(Guid usuarioId, VisitaFiltroDto filtroDto)
        {
            // Mutates the caller's filter. A range from 14:30 on one day to 09:00 on a later day
            // becomes 00:00:00 of the first day to 23:59:59 of the last. The lambda reads
            // filtroDto when it runs, so it uses the widened values.
            filtroDto.DataFinal = new DateTime(filtroDto.DataFinal.Year, filtroDto.DataFinal.Month, filtroDto.DataFinal.Day, 23, 59, 59);
            filtroDto.DataInicial = new DateTime(filtroDto.DataInicial.Year, filtroDto.DataInicial.Month, filtroDto.DataInicial.Day, 00, 00, 00);

            // The second clause returns every visit of this user flagged Sync, whatever its date.
            return Mapper.Map<List<Visita>, List<VisitaDto>>(_repository.GetAll(usuarioId,
                                                                      x => (x.UsuarioId == usuarioId && x.DataDaVisita >= filtroDto.DataInicial && x.DataDaVisita <= filtroDto.DataFinal)
                                                                      || (x.UsuarioId == usuarioId && x.Sync), filtroDto.Prescritor));
        }

        public int CountVisitas(Guid usuarioId, VisitaFiltroDto filtroDto)
        {
            filtroDto.DataFinal = new DateTime(filtroDto.DataFinal.Year, filtroDto.DataFinal.Month, filtroDto.DataFinal.Day, 23, 59, 59);
            filtroDto.DataInicial = new DateTime(filtroDto.DataInicial.Year, filtroDto.DataInicial.Month, filtroDto.DataInicial.Day, 00, 00, 00);

            // Unlike GetAll there is no Sync clause here, so this count uses the same filter as
            // GetAllWithChildrens.
            return _repository.CountAll(x => (x.UsuarioId == usuarioId && x.DataDaVisita >= filtroDto.DataInicial && x.DataDaVisita <= filtroDto.DataFinal),
                                                                      filtroDto.Prescritor);
        }

        /// <summary>
        /// Same date window as CountVisitas; page and pageSize go to the repository unchanged.
        /// </summary>
        public List<VisitaDto> GetAllWithChildrens(Guid usuarioId, VisitaFiltroDto filtroDto, int page, int pageSize)
        {
            filtroDto.DataFinal = new DateTime(filtroDto.DataFinal.Year, filtroDto.DataFinal.Month, filtroDto.DataFinal.Day, 23, 59, 59);
            filtroDto.DataInicial = new DateTime(filtroDto.DataInicial.Year, filtroDto.DataInicial.Month, filtroDto.DataInicial.Day, 00, 00, 00);

            return Mapper.Map<List<Visita>, List<VisitaDto>>(_repository.GetAllWithChildrens(usuarioId,
                                                                      x => (x.UsuarioId == usuarioId && x.DataDaVisita >= filtroDto.DataInicial && x.DataDaVisita <= filtroDto.DataFinal),
                                                                      filtroDto.Prescritor, page, pageSize));

        }

        public VisitaDto GetById(Guid id)
        {
            return Mapper.Map<Visita, VisitaDto>(_repository.GetById(id));
        }

        /// <summary>
        /// Returns the repository's entities without mapping them to DTOs.
        /// </summary>
        public List<Visita> GetDataSync(Guid usuarioId)
        {
            return _repository.GetAllDataSync(usuarioId);
        }

        public List<UltimasObservacoesDto> GetUltimasObservacoesDoPrescritor(Guid usuarioId, Guid prescritorId)
        {
            // The repository is given a limit of 10 and must load TipoDeObservacao for each visit,
            // because its Descricao is read for every entry.
            var listaVisitas = _repository.GetUltimasVisitas(usuarioId, prescritorId, 10);

            if (listaVisitas.Any())
            {
                return listaVisitas.Select(x => new UltimasObservacoesDto
                {
                    Data = x.DataDaVisita,
                    Observacao = x.Observacoes,
                    TipoDaObservacao = x.TipoDeObservacao.Descricao
                }).ToList();
            }
            return new List<UltimasObservacoesDto>();
        }

        public DateTime GetDataUltimaVisitaPrescritor(Guid prescritorId)
        {
            var ultimaVisita = _repository.GetUltimaVisita(prescritorId);

            // DateTime.MinValue stands for a prescriber with no visits, so callers must test for
            // it.
            if (ultimaVisita == null)
                return DateTime.MinValue;

            return ultimaVisita.DataDaVisita;
        }

        public SincronizacaoDataSynDto GetVisitasDoApp(Guid usuarioId, DateTime enviarRegistrosSuperioresA)
        {
            // Keeps only visits registered strictly after the given instant, reduced to Id and
            // DataDeAlteracao.
            var dataSync = _repository.GetAll(usuarioId, x => x.DataDeCadastro > enviarRegistrosSuperioresA).Select(x => new DataSyncDto
            {
                Id = x.Id,
                DataDeAlteracao = x.DataDeAlteracao
            }).ToList();

            return new SincronizacaoDataSynDto { UsuarioId = usuarioId, DataSync = dataSync };
        }

        public Visita MontarEntidade(VisitaDto dto)
        {
            // UsuarioDeCadastroId, UsuarioDeExclusaoId, Excluido and DataDeAlteracao come from
            // BaseEntityDto. A null DataDeAlteracao becomes the current local time.
            return new VisitaBuilder()
                .WithContaId(dto.ContaId)
                .WithDataDeAlteracao(dto.DataDeAlteracao ?? DateTime.Now)
                .WithUsuarioId(dto.UsuarioId)
                .WithDataDaVisita(dto.DataDaVisita)
                .WithDataDeCadastro(dto.DataDeCadastro)
                .WithId(dto.Id)
                .WithObservacoes(dto.Observacoes)
                .WithPrescritorId(dto.PrescritorId)
                .WithSync(dto.Sync)
                .WithTipoDeObservacaoId(dto.TipoDeObservacaoId)
                .WithUsuarioDeCadastroId(dto.UsuarioDeCadastroId)
                .WithUsuarioDeExclusaoId(dto.UsuarioDeExclusaoId)
                .WithExcluido(dto.Excluido)
                .WithLatitude(dto.Latitude)
                .WithLongitude(dto.Longitude)
                .Build();
        }

        public void SetStatusSincronizado(List<Guid> list)
        {
            // An empty list skips the repository call, and a null list throws here when Count is
            // read.
            if (list.Count > 0)
                _repository.SetStatusSincronizado(list);
        }
    }
}

/*
 * Reads and writes configuration records through ConfiguracaoRepository and maps them to
 * ConfiguracaoDto with AutoMapper. It also turns a TempoSyncApp setting into the start date of the
 * sync window. GetDateSyncByContaId looks up the account's configuration and hands its setting to
 * GetDateSync, with a fallback when the account has none. Dispose closes the shared connection.
 */
using Melbevex.Applications.Services.Configuracoes.Dtos;
using Melbevex.Applications.Generic;
using Melbevex.Data.Repository.Configuracaos;
using Melbevex.Domain.Entities.Configuracoes;
using SQLite;
using System;
using System.Collections.Generic;
using AutoMapper;

namespace Melbevex.Applications.Services.Configuracoes
{
    public class ConfiguracaoServices : IBaseService<ConfiguracaoDto,Configuracao,ConfiguracaoFilterDto>, IDisposable
    {
        public readonly SQLiteConnection _context;
        public readonly ConfiguracaoRepository _repository;
        public ConfiguracaoServices(SQLiteConnection context)
        {
            _context = context;
            _repository = new ConfiguracaoRepository(_context);
        }
        public bool Add(ConfiguracaoDto dto)
        {
            // Add and Edit map with AutoMapper directly, because MontarEntidade throws.
            Configuracao entidade = Mapper.Map<ConfiguracaoDto,Configuracao>(dto);
            return _repository.Insert(entidade);
        }

        public bool AddOrEdit(Configuracao entidade)
        {
            return _repository.InsertOrUpdate(entidade);
        }

        public void Dispose()
        {
            _context.Close();
        }

        public bool Edit(ConfiguracaoDto dto)
        {
            Configuracao entidade = Mapper.Map<ConfiguracaoDto,Configuracao>(dto);
            return _repository.Update(entidade);
        }

        public List<ConfiguracaoDto> GetAll(Guid usuarioId,ConfiguracaoFilterDto filterDto)
        {
            // filterDto is ignored, and null is passed as the repository filter.
            var entidades = _repository.GetAll(usuarioId,null);
            return Mapper.Map<List<Configuracao>, List<ConfiguracaoDto>>(entidades);
        }

        public ConfiguracaoDto GetById(Guid id)
        {
            return Mapper.Map<Configuracao, ConfiguracaoDto>(_repository.GetById(id));
        }

        public ConfiguracaoDto GetByContaId(Guid contaId)
        {
            return Mapper.Map<Configuracao, ConfiguracaoDto>(_repository.GetByContaId(contaId));
        }

        /// <summary>
        /// Start date of the sync window, counted from today at midnight: DoisMeses gives 2 months,
        /// UmMes 1 month, and UmaSemana or any unknown value gives 7 days. For example, on the 15th
        /// of March, DoisMeses gives the 15th of January.
        /// </summary>
        public DateTime GetDateSync(TempoSyncApp tempoSyncApp)
        {
            switch (tempoSyncApp)
            {
                case TempoSyncApp.DoisMeses:
                    return DateTime.Now.Date.AddMonths(-2);
                case TempoSyncApp.UmMes:
                    return DateTime.Now.Date.AddMonths(-1);
                case TempoSyncApp.UmaSemana:
                default:
                    return DateTime.Now.Date.AddDays(-7);
            }
        }
        public DateTime GetDateSyncByContaId(Guid contaId)
        {
            Configuracao configuracao = _repository.GetByContaId(contaId);
            // Without a configuration the fallback keeps the current time of day, unlike DoisMeses
            // in GetDateSync, which starts at midnight. At 14:30 on the 15th of March it gives
            // 14:30 on the 15th of January instead of 00:00.
            if (configuracao == null)
                return DateTime.Now.AddMonths(-2);


            return GetDateSync(configuracao.TempoSyncApp);

        }
        public Configuracao MontarEntidade(ConfiguracaoDto dto)
        {
            throw new NotSupportedException();
        }
    }
}

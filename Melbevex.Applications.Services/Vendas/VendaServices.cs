/*
 * Maps sales between VendaDto and the Venda entity and persists them through VendaRepository on a
 * shared SQLite connection. Queries hand the repository a predicate on the entity. GetVendasDoApp
 * reduces matching records to Id and DataDeAlteracao pairs for synchronization. Dispose closes the
 * connection that the other services share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melbevex.Applications.Services.Vendas.Dtos;
using SQLite;
using Melbevex.Data.Repository.Visitas;
using Melbevex.Domain.Entities.Visitas;
using Melbevex.Applications.Generic;
using AutoMapper;
using Melbevex.Data.Repository.Usuarios;
using Melbevex.Domain.Entities.Vendas;
using Melbevex.Applications.Services.Sincronizacoes.Dtos;
using Melbevex.Domain.Entities.Vendas.Builder;

namespace Melbevex.Applications.Services.Vendas
{
    public class VendaServices : IBaseService<VendaDto, Venda, FiltroVendaDto>
    {
        private readonly SQLiteConnection _context;
        private readonly VendaRepository _repository;

        public VendaServices(SQLiteConnection context)
        {
            _context = context;
            _repository = new VendaRepository(_context);
        }

        public bool Add(VendaDto dto)
        {
            return _repository.Insert(MontarEntidade(dto));
        }

        public bool AddOrEdit(VendaDto dto)
        {
            return _repository.InsertOrUpdate(MontarEntidade(dto));
        }

        /// <summary>
        /// Bulk upsert that takes entities directly, skipping MontarEntidade.
        /// </summary>
        public void AddOrEditAll(List<Venda> vendas)
        {
            _repository.InsertOrUpdate(vendas);
        }

        public void Dispose()
        {
            _context.Close();
        }

        public bool Edit(VendaDto dto)
        {
            return _repository.Update(MontarEntidade(dto));
        }

        public List<VendaDto> GetAll(Guid prescritorId, FiltroVendaDto filterDto)
        {
            // Filters on PrescritorId, and prescritorId is also passed as the repository's first
            // argument.
            return Mapper.Map<List<Venda>, List<VendaDto>>(_repository.GetAll(prescritorId, x => (x.PrescritorId == prescritorId)));
        }

        public VendaDto GetById(Guid id)
        {
            return Mapper.Map<Venda, VendaDto>(_repository.GetById(id));
        }

        public List<VendaDto> GetUltimasVendasDoPrescritor(Guid usuarioId, Guid prescritorId)
        {
            // Same prescriber filter, with true and 10 passed on; VendaRepository.GetAll decides
            // what they select.
            return Mapper.Map<List<Venda>, List<VendaDto>>(_repository.GetAll(usuarioId, x => x.PrescritorId == prescritorId, true, 10));
        }

        public SincronizacaoDataSynDto GetVendasDoApp(Guid usuarioId, DateTime enviarRegistrosSuperioresA)
        {
            // Strictly greater, so a sale registered exactly at enviarRegistrosSuperioresA is left
            // out.
            var dataSync = _repository.GetAll(usuarioId, x => x.DataDeCadastro > enviarRegistrosSuperioresA).Select(x => new DataSyncDto
            {
                Id = x.Id,
                DataDeAlteracao = x.DataDeAlteracao
            }).ToList();

            return new SincronizacaoDataSynDto { UsuarioId = usuarioId, DataSync = dataSync };
        }

        public Venda MontarEntidade(VendaDto dto)
        {
            return new VendaBuilder()
                .WithId(dto.Id)
                .WithContaId(dto.ContaId)
                .WithDataDeAlteracao(dto.DataDeAlteracao ?? DateTime.Now)
                .WithDataDeCadastro(dto.DataDeCadastro)
                .WithPrescritorId(dto.PrescritorId)
                .WithSync(dto.Sync)
                .WithTotalDeFormulas(dto.TotalDeFormulas)
                .WithValor(dto.Valor)
                .Build();
        }
    }
}

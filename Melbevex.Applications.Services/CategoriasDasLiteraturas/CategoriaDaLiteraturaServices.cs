/*
 * Serves literature categories by mapping between CategoriaDaLiteraturaDto and the entity with
 * AutoMapper's static Mapper. Storage goes to a CategoriaDaLiteraturaRepository built on the same
 * connection. Add, Edit, GetAll and MontarEntidade throw NotSupportedException. The supported
 * paths are insert-or-update, lookup by id, listing a user's categories for display and building a
 * sync summary of ids and change dates. Dispose closes the connection passed to the constructor.
 */
using Melbevex.Applications.Services.Literaturas.Dtos;
using Melbevex.Applications.Generic;
using Melbevex.Data.Repository.Literaturas;
using Melbevex.Domain.Entities.CategoriasDasLiteraturas;
using SQLite;
using System;
using System.Collections.Generic;
using AutoMapper;
using Melbevex.CrossCutting.Constantes;
using System.Linq;
using Melbevex.Applications.Services.Sincronizacoes.Dtos;

namespace Melbevex.Applications.Services.CategoriasDasLiteraturas
{
    
    public class CategoriaDaLiteraturaServices : IBaseService<CategoriaDaLiteraturaDto, CategoriaDaLiteratura, FiltroLiteraturaDto>, IDisposable
    {
        private readonly SQLiteConnection _context;
        private readonly CategoriaDaLiteraturaRepository _repository;

        public CategoriaDaLiteraturaServices(SQLiteConnection context)
        {
            _context = context;
            _repository = new CategoriaDaLiteraturaRepository(context);
        }

        public bool Add(CategoriaDaLiteraturaDto dto)
        {
            throw new NotSupportedException();
        }

        public bool AddOrEdit(CategoriaDaLiteraturaDto dto)
        {
            // Maps the DTO to an entity and returns whatever the repository's InsertOrUpdate
            // reports.
            return _repository.InsertOrUpdate(Mapper.Map<CategoriaDaLiteraturaDto, CategoriaDaLiteratura>(dto));
        }

        public void AddOrEditAll(List<CategoriaDaLiteratura> categoriaDasLiteraturas)
        {
            // Batch variant that takes entities directly, so no mapping step runs.
            _repository.InsertOrUpdate(categoriaDasLiteraturas);
        }

        public void Dispose()
        {
            _context.Close();
        }

        public bool Edit(CategoriaDaLiteraturaDto dto)
        {
            throw new NotSupportedException();
        }

        public List<CategoriaDaLiteraturaDto> GetAll(Guid usuarioId, FiltroLiteraturaDto filterDto)
        {
            throw new NotSupportedException();
        }

        public CategoriaDaLiteraturaDto GetById(Guid id)
        {
            return Mapper.Map<CategoriaDaLiteratura, CategoriaDaLiteraturaDto>(_repository.GetById(id));
        }

        public List<CategoriaDaLiteraturaDto> GetCategoriaDasLiteraturasDoUsuario(Guid usuarioId)
        {
            // Loads only the user's categories whose Excluido flag is false.
            List<CategoriaDaLiteratura> categoriaDasLiteraturas = _repository.GetAll(usuarioId,x => !x.Excluido);
            List<CategoriaDaLiteraturaDto> categorias = new List<CategoriaDaLiteraturaDto>();
            // Two fixed entries come before the stored ones: "Obrigatórios" with the constant id
            // and "(Sem Categoria)" with Guid.Empty. The list therefore always has at least two
            // items; for example, three stored categories give five.
            categorias.Add(new CategoriaDaLiteraturaDto { Nome = "Obrigatórios", Id = MelbevexConstants.FakeCategoriaObrigatorios });
            categorias.Add(new CategoriaDaLiteraturaDto { Nome = "(Sem Categoria)", Id = Guid.Empty });
            List<CategoriaDaLiteraturaDto> dtos = Mapper.Map<List<CategoriaDaLiteratura>, List<CategoriaDaLiteraturaDto>>(categoriaDasLiteraturas);
            // Concat keeps order, so the two fixed entries stay first and the mapped categories
            // follow in repository order.
            return categorias.Concat(dtos).ToList();
        }

        public CategoriaDaLiteratura MontarEntidade(CategoriaDaLiteraturaDto dto)
        {
            throw new NotSupportedException();
        }

        public SincronizacaoDataSynDto GetCategoriaDasLiteraturasDoApp(Guid usuarioId, Guid contaId)
        {
            // Filters only by contaId and does not check Excluido, so deleted categories are also
            // listed for sync.
            List<CategoriaDaLiteratura> categoriaDasLiteraturas = _repository.GetAll(usuarioId, x => x.ContaId == contaId);
            // Each category is reduced to its Id and DataDeAlteracao, which is all the sync
            // summary carries.
            List<DataSyncDto> dtos = categoriaDasLiteraturas.Select(x =>
            {
                return new DataSyncDto
                {
                    Id = x.Id,
                    DataDeAlteracao = x.DataDeAlteracao
                };
            }).ToList();

            return new SincronizacaoDataSynDto
            {
                UsuarioId = usuarioId,
                DataSync = dtos
            };
        }
    }
}

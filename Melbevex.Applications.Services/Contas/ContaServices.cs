/*
 * Serves accounts. Add and Edit build the entity through ContaBuilder, reads map entities to
 * ContaDto with AutoMapper, and AddOrEdit takes an entity directly. Edit, GetAll and GetById each
 * build a fresh ContaRepository over the same connection instead of using _repository. Dispose
 * closes the connection.
 */
using Melbevex.Applications.Services.Contas.Dtos;
using Melbevex.Applications.Generic;
using Melbevex.Data.Repository.Contas;
using Melbevex.Domain.Entities.Contas;
using Melbevex.Domain.Entities.Contas.Builder;
using SQLite;
using System;
using System.Collections.Generic;
using AutoMapper;

namespace Melbevex.Applications.Services.Contas
{
    public class ContaServices :  IBaseService<ContaDto,Conta,FiltroContaDto>, IDisposable
    {
        public readonly SQLiteConnection _context;
        public readonly ContaRepository _repository;

        public ContaServices(SQLiteConnection context)
        {
            _context = context;
            _repository = new ContaRepository(_context);
        }
        public bool Add(ContaDto dto)
        {
            Conta entidade = MontarEntidade(dto);
            return _repository.Insert(entidade);
        }

        public bool AddOrEdit(Conta entidade)
        {
            return _repository.InsertOrUpdate(entidade);
        }

        public void Dispose()
        {
            _context.Close();
        }

        public bool Edit(ContaDto dto)
        {
            ContaRepository repository = new ContaRepository(_context);
            Conta entidade = MontarEntidade(dto);
            return repository.Update(entidade);
        }

        public List<ContaDto> GetAll(Guid usuarioId,FiltroContaDto filtroDto)
        {
            ContaRepository repository = new ContaRepository(_context);
            // filtroDto is not used, and null is passed as the repository filter.
            var entidades = repository.GetAll(usuarioId, null);
            return Mapper.Map<List<Conta>,List<ContaDto>>(entidades);
        }

        public ContaDto GetById(Guid id)
        {
            ContaRepository repository = new ContaRepository(_context);
            return Mapper.Map<Conta, ContaDto>(repository.GetById(id));
        }

        /// <summary>
        /// Only DataDeCadastro, Id and Nome reach the builder, so DataDeAlteracao and Sync from the
        /// DTO are dropped.
        /// </summary>
        public Conta MontarEntidade(ContaDto dto)
        {
            return new ContaBuilder()
               .WithDataDeCadastro(dto.DataDeCadastro)
               .WithId(dto.Id)
               .WithNome(dto.Nome)
               .Build();
        }
    }
}

/*
 * Serves addresses through an AutoMapper-based Edit and a batch insert-or-update of entities. Add,
 * GetAll and GetById throw NotSupportedException. MontarEntidade copies every DTO field except
 * Sync into EnderecoBuilder. Unlike the other services here, Dispose only sets a flag and leaves
 * the connection open for its owner to close.
 */
using Melbevex.Applications.Services.Enderecos.Dtos;
using Melbevex.Applications.Generic;
using Melbevex.Data.Repository.Enderecos;
using Melbevex.Domain.Entities.Enderecos;
using Melbevex.Domain.Entities.Enderecos.Builder;
using SQLite;
using System;
using System.Collections.Generic;
using AutoMapper;

namespace Melbevex.Applications.Services.Enderecos
{
    public class EnderecoServices :  IBaseService<EnderecoDto,Endereco,FiltroEnderecoDto>, IDisposable
    {
        public readonly SQLiteConnection _context;
        public readonly EnderecoRepository _repository;

        public EnderecoServices(SQLiteConnection context)
        {
            _context = context;
            _repository = new EnderecoRepository(_context);
        }
        public bool Add(EnderecoDto dto)
        {
            throw new NotSupportedException();
        }

        public bool Edit(EnderecoDto dto)
        {
            // Maps with AutoMapper instead of MontarEntidade and returns the repository's Update
            // result.
            return _repository.Update(Mapper.Map<EnderecoDto,Endereco>(dto));
        }

        public void AddOrEditAll(List<Endereco> enderecos) 
        {
            _repository.InsertOrUpdate(enderecos);
        }

        public List<EnderecoDto> GetAll(Guid usuarioId,FiltroEnderecoDto filterDto)
        {
            throw new NotSupportedException();
        }

        public EnderecoDto GetById(Guid id)
        {
            throw new NotSupportedException();
        }

        public Endereco MontarEntidade(EnderecoDto dto)
        {
            return new EnderecoBuilder()
               .WithBairro(dto.Bairro)
               .WithCep(dto.Cep)
               .WithCidade(dto.Cidade)
               .WithComplemento(dto.Complemento)
               .WithContaId(dto.ContaId)
               .WithDataDeCadastro(dto.DataDeCadastro)
               .WithEstadoId(dto.EstadoId)
               .WithId(dto.Id)
               .WithNumero(dto.Numero)
               .WithRua(dto.Rua)
               .Build();
        }

        #region IDisposable Support
        /// <summary>
        /// Set by the first Dispose call, so every later call does nothing.
        /// </summary>
        private bool disposedValue = false; 

        /// <summary>
        /// The disposing argument is not consulted, and no resource is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }
      

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}

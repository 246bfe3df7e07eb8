/*
 * Wraps a TelefoneRepository on a shared SQLite connection to satisfy IBaseService for phones.
 * Only bulk upsert of entities and listing every phone as a DTO work; the other interface members
 * throw NotImplementedException. Dispose only sets a flag and leaves the connection open.
 */
using Melbevex.Applications.Generic;
using Melbevex.Applications.Services.Telefones.Dtos;
using Melbevex.Domain.Entities.Telefones;
using Melbevex.Data.Repository;
using Melbevex.Data.Repository.Telefones;
using AutoMapper;
using SQLite;
using System;
using System.Collections.Generic;

namespace Melbevex.Applications.Services.Telefones
{
    public class TelefoneServices : IBaseService<TelefoneDto, Telefone, FiltroTelefoneDto>
    {
        public readonly SQLiteConnection _context;
        public readonly TelefoneRepository _repository;

        public TelefoneServices(SQLiteConnection context)
        {
            _context = context;
            _repository = new TelefoneRepository(context);
        }

        public bool Add(TelefoneDto dto)
        {
            throw new NotImplementedException();
        }

        public void AddOrEditAll(List<Telefone> telefones)
        {
            // Inserts new phones and updates existing ones in a single repository call; entities
            // are passed as they are, with no DTO mapping.
            _repository.InsertOrUpdate(telefones);
        }

        public bool Edit(TelefoneDto dto)
        {
            throw new NotImplementedException();
        }

        public List<TelefoneDto> GetAll(Guid usuarioId, FiltroTelefoneDto filterDto)
        {
            throw new NotImplementedException();
        }

        public List<TelefoneDto> GetAll()
        {
            // Passes null as the repository's argument, then maps with AutoMapper's static Mapper,
            // which must already be configured for Telefone to TelefoneDto.
            return Mapper.Map<List<Telefone>, List<TelefoneDto>>(_repository.GetAll(null));
        }

        public TelefoneDto GetById(Guid id)
        {
            throw new NotImplementedException();
        }

        public Telefone MontarEntidade(TelefoneDto dto)
        {
            throw new NotImplementedException();
        }

        #region IDisposable Support
        /// <summary>
        /// Records only that Dispose has run; nothing is released.
        /// </summary>
        private bool disposedValue = false; 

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

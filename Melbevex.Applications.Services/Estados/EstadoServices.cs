/*
 * Gives access to Estado records over an SQLite connection it receives, passing reads straight to
 * an EstadoRepository built on that same connection and saving a list one record at a time.
 * Dispose closes the connection, so an instance owns the connection it was given.
 */
using Melbevex.Data.Repository.Estados;
using Melbevex.Domain.Entities.Estados;
using SQLite;
using System;
using System.Collections.Generic;

namespace Melbevex.Applications.Services.Estados
{
    public class EstadoServices : IDisposable
    {
        public readonly SQLiteConnection _context;
        public readonly EstadoRepository _repository;

        public EstadoServices(SQLiteConnection context)
        {
            _context = context;
            _repository = new EstadoRepository(_context);
        }

        public bool AddOrEdit(List<Estado> estados)
        {
            foreach (var estado in estados)
            {
                _repository.InsertOrUpdate(estado);
            }
            // True is returned whenever the loop finishes; an exception from the repository
            // propagates instead, and records saved before it stay saved.
            return true;
        }


        public void Dispose()
        {
            _context.Close();
        }

        public List<Estado> GetAll()
        {
           return _repository.GetAll();
        }

        public Estado GetByUf(string uf)
        {
            return _repository.GetByUf(uf);
        }

        public Estado GetById(int estadoId)
        {
            return _repository.GetById(estadoId);
        }
    }
}

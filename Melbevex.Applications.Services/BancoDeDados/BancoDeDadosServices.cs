/*
 * Creates the local SQLite schema on a connection passed in from outside, and closes that
 * connection when the service is disposed. CriarDataBase calls CreateTable once for each entity
 * type, in a fixed order. Any exception is caught and reported as a false result instead of being
 * thrown.
 */
using Melbevex.Domain.Entities.Tokens;
using Melbevex.Domain.Entities.Agendamentos;
using Melbevex.Domain.Entities.Contas;
using Melbevex.Domain.Entities.Enderecos;
using Melbevex.Domain.Entities.HorariosPrescritores;
using Melbevex.Domain.Entities.Literaturas;
using Melbevex.Domain.Entities.Prescritores;
using Melbevex.Domain.Entities.Telefones;
using Melbevex.Domain.Entities.TipoDeObservacoes;
using Melbevex.Domain.Entities.Usuarios;
using Melbevex.Domain.Entities.Visitas;
using Melbevex.Domain.Entities.Vendas;
using Melbevex.Domain.Entities.CategoriasDasLiteraturas;


using SQLite;
using System;
using Melbevex.Domain.Entities.Configuracoes;

namespace Melbevex.Applications.Services.BancoDeDados
{
    public class BancoDeDadosServices : IDisposable
    {
        public readonly SQLiteConnection _context;

        public BancoDeDadosServices(SQLiteConnection context)
        {
            _context = context;
        }

        /// <summary>
        /// Returns true only when all fourteen CreateTable calls succeed. There is no transaction,
        /// so if a call fails partway, the tables created before it stay and the ones after it are
        /// skipped.
        /// </summary>
        public bool CriarDataBase()
        {
            try
            {
                _context.CreateTable<TipoDeObservacao>();
                _context.CreateTable<Configuracao>();
                _context.CreateTable<Conta>();
                _context.CreateTable<Usuario>();
                _context.CreateTable<Token>();
                _context.CreateTable<Endereco>();
                _context.CreateTable<Telefone>();
                _context.CreateTable<HorarioPrescritor>();
                _context.CreateTable<Prescritor>();
                _context.CreateTable<Agendamento>();
                _context.CreateTable<Venda>();
                _context.CreateTable<Visita>();
                _context.CreateTable<Literatura>();
                _context.CreateTable<CategoriaDaLiteratura>();
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }



        public void Dispose()
        {
            // Closes the connection given to the constructor, so any other object holding the same
            // connection loses it too.
            _context.Close();
        }
    }
}

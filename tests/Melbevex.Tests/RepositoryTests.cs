/*
 * Tests the data repositories and the PrescritorServices filters directly, against a TestDb
 * connection or a raw SQLite file, with no phone or server. Each test builds its own database, so
 * the rows are known exactly.
 */
using System;
using System.IO;
using System.Linq;
using Melbevex.CrossCutting.Services;
using Melbevex.Data.Repository.Prescritores;
using Melbevex.Data.Repository.Telefones;
using Melbevex.Domain.Entities.Tokens;
using Melbevex.Data.Repository.Usuarios;
using Melbevex.Domain.Entities.Enderecos;
using Melbevex.Domain.Entities.Prescritores;
using Melbevex.Domain.Entities.Telefones;
using Melbevex.Domain.Entities.TipoDeObservacoes;
using Melbevex.Domain.Entities.Vendas;
using SQLite;
using Xunit;

namespace Melbevex.Tests
{
    public class RepositoryTests
    {
        [Fact]
        public void LoginRecusaASenhaDigitadaEmOutraCaixa()
        {
            var db = new TestDb();
            db.AddUsuario("rep@melbevex.test", "senha123");

            // Passwords are compared as MD5 hashes: the email matches regardless of case, but a
            // password typed in another case gives a different hash.
            using (var md5 = new MD5Services())
            using (var conexao = db.Connect())
            {
                var repository = new UsuarioRepository(conexao);
                Assert.NotNull(repository.FazerLogin("REP@melbevex.test", md5.Gerar("senha123")));
                Assert.Null(repository.FazerLogin("rep@melbevex.test", md5.Gerar("SENHA123")));
            }
        }

        [Fact]
        public void PrescritorJaGravadoRegravaComOsFilhosEIdDesconhecidoVoltaNulo()
        {
            var db = new TestDb();
            var prescritor = new Prescritor
            {
                Id = Guid.NewGuid(), Nome = "Dra. Ana", UsuarioId = Guid.NewGuid(), ContaId = TestDb.ContaId,
                Celular = new Telefone { Id = Guid.NewGuid(), Numero = "1111111" },
                EnderecoComercial = new Endereco { Id = Guid.NewGuid(), Rua = "Rua A" },
            };
            // The foreign-key ids are set by hand to match the child objects.
            prescritor.CelularId = prescritor.Celular.Id;
            prescritor.EnderecoComercialId = prescritor.EnderecoComercial.Id;

            using (var conexao = db.Connect())
            {
                var repository = new PrescritorRepository(conexao);
                Assert.True(repository.Insert(prescritor));

                prescritor.Nome = "Dra. Ana Souza";
                prescritor.Celular.Numero = "2222222";
                // A second save with the same Id updates the prescriber and its phone instead of
                // failing.
                Assert.True(repository.InsertOrUpdate(prescritor));

                var lido = repository.GetByIdWithChildren(prescritor.Id);
                Assert.Equal("Dra. Ana Souza", lido.Nome);
                Assert.Equal("2222222", lido.Celular.Numero);
                Assert.Equal("Rua A", lido.EnderecoComercial.Rua);
                // An id that is not stored returns null, not an exception.
                Assert.Null(repository.GetByIdWithChildren(Guid.NewGuid()));
            }
        }

        [Fact]
        public void TelefoneGanhaATabelaNumBancoQueJaTemPrescritor()
        {
            var db = new TestDb();
            // A raw file with only the Prescritor table. The successful insert shows the
            // repository creates the Telefone table itself.
            using (var conexao = new SQLiteConnection(Path.Combine(db.Folder, "so-prescritor.db3")))
            {
                conexao.CreateTable<Prescritor>();
                var repository = new TelefoneRepository(conexao);

                Assert.True(repository.InsertOrUpdate(new Telefone { Id = Guid.NewGuid(), Numero = "1111111" }));
                Assert.Single(conexao.Table<Telefone>().ToList());
            }
        }

        [Fact]
        public void SemFiltroTelefonesPrescritoresETiposVoltamTodos()
        {
            var db = new TestDb();
            using (var conexao = db.Connect())
            {
                conexao.Insert(new Telefone { Id = Guid.NewGuid(), Numero = "1111111" });
                conexao.Insert(new Telefone { Id = Guid.NewGuid(), Numero = "2222222" });
                conexao.Insert(new Prescritor { Id = Guid.NewGuid(), Nome = "Dra. Ana", UsuarioId = Guid.NewGuid() });
                conexao.Insert(new TipoDeObservacao { Id = Guid.NewGuid(), Descricao = "Visita de rotina" });
                // This type is marked Excluido and must not be returned.
                conexao.Insert(new TipoDeObservacao { Id = Guid.NewGuid(), Descricao = "Antiga", Excluido = true });

                Assert.Equal(2, new TelefoneRepository(conexao).GetAll().Count);
                Assert.Equal(1, new PrescritorRepository(conexao).CountPrescritores());
                // A random user id still returns the type that is not excluded.
                Assert.Equal("Visita de rotina", new TipoDeObservacaoRepository(conexao).GetAll(Guid.NewGuid()).Single().Descricao);
            }
        }

        [Fact]
        public void TokensFiltradosPorUsuarioSaoSoOsDele()
        {
            var db = new TestDb();
            var usuarioId = Guid.NewGuid();
            using (var conexao = db.Connect())
            {
                var repository = new TokenRepository(conexao);
                repository.Insert(new Token { Id = Guid.NewGuid(), UsuarioId = usuarioId, TokenDeAcesso = "meu", DataDeCriacao = DateTime.Now });
                repository.Insert(new Token { Id = Guid.NewGuid(), UsuarioId = Guid.NewGuid(), TokenDeAcesso = "outro", DataDeCriacao = DateTime.Now });

                // The predicate limits the result to the given user's token.
                Assert.Equal("meu", repository.GetAll(usuarioId, x => x.UsuarioId == usuarioId).Single().TokenDeAcesso);
            }
        }

        [Fact]
        public void VendasSemFiltroSaoAsDosPrescritoresDoUsuario()
        {
            var db = new TestDb();
            var usuarioId = Guid.NewGuid();
            var meu = new Prescritor { Id = Guid.NewGuid(), Nome = "Dra. Ana", UsuarioId = usuarioId };
            var deOutro = new Prescritor { Id = Guid.NewGuid(), Nome = "Dr. Bruno", UsuarioId = Guid.NewGuid() };
            using (var conexao = db.Connect())
            {
                conexao.Insert(meu);
                conexao.Insert(deOutro);
                var repository = new VendaRepository(conexao);
                repository.Insert(new Venda(TestDb.ContaId, DateTime.Now, Guid.NewGuid(), meu.Id, false, 3, 150.5m, null));
                repository.Insert(new Venda(TestDb.ContaId, DateTime.Now, Guid.NewGuid(), deOutro.Id, false, 1, 10m, null));

                // A null filter returns only sales of the user's own prescribers, with Prescritor
                // loaded.
                var venda = repository.GetAll(usuarioId, null).Single();
                Assert.Equal(150.5m, venda.Valor);
                Assert.Equal("Dra. Ana", venda.Prescritor.Nome);
            }
        }
    }
}

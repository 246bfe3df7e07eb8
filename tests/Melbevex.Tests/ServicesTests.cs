using System;
using Melbevex.Applications.Services.Agendamentos;
using Melbevex.Applications.Services.Agendamentos.Dtos;
using Melbevex.Applications.Services.Enderecos.Dtos;
using Melbevex.Applications.Services.HorariosPrescritores;
using Melbevex.Applications.Services.Prescritores;
using Melbevex.Applications.Services.Prescritores.Dtos;
using Melbevex.Applications.Services.Telefones.Dtos;
using Melbevex.Applications.Services.Tokens;
using Melbevex.Applications.Services.Tokens.Dtos;
using Melbevex.Applications.Services.Usuarios;
using Xunit;

namespace Melbevex.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void UsuarioGuardadoEntraOfflineComASenhaEmMd5()
        {
            var db = new TestDb();
            var usuario = db.AddUsuario("rep@melbevex.test", "senha123");

            using (var services = new UsuarioServices(db.Connect()))
            {
                // The service takes the plain password and compares its MD5 hash. Email case is
                // ignored, and the third argument comes back as ManterConectado.
                var logado = services.FazerLogin("REP@melbevex.test", "senha123", true);
                Assert.Equal(usuario.Id, logado.Id);
                Assert.True(logado.ManterConectado);
            }
            // A fresh service over the same database, so the rejection cannot depend on state left
            // in the first one.
            using (var services = new UsuarioServices(db.Connect()))
                Assert.Null(services.FazerLogin("rep@melbevex.test", "errada", false));
        }

        [Fact]
        public void PrescritorIncluidoVoltaComFilhosEContaNoFiltro()
        {
            var db = new TestDb();
            var usuarioId = Guid.NewGuid();
            var dto = new PrescritorDto
            {
                Id = Guid.NewGuid(), Nome = "Ana Souza", Crm = "123", UsuarioId = usuarioId, ContaId = TestDb.ContaId, Ativo = true, Sync = true,
                DataDeCadastro = DateTime.Now,
                Celular = new TelefoneDto { Id = Guid.NewGuid(), Numero = "9999999", ContaId = TestDb.ContaId },
                EnderecoComercial = new EnderecoDto { Id = Guid.NewGuid(), Rua = "Rua A", Numero = 10, Cep = "01001000", ContaId = TestDb.ContaId },
                MelhoresHorarios = new HorarioPrescritorDto { Id = Guid.NewGuid(), SegundaHorarioDaManha = "08:00", ContaId = TestDb.ContaId },
            };
            // Foreign-key ids must be set to the children's ids by hand.
            dto.CelularId = dto.Celular.Id;
            dto.EnderecoComercialId = dto.EnderecoComercial.Id;
            dto.MelhoresHorariosId = dto.MelhoresHorarios.Id;

            // Adding and reading through separate services shows the children were written to the
            // database, not just kept in memory.
            using (var services = new PrescritorServices(db.Connect()))
                Assert.True(services.Add(dto));
            using (var services = new PrescritorServices(db.Connect()))
            {
                var lido = services.GetById(dto.Id, true);
                Assert.Equal("9999999", lido.Celular.Numero);
                Assert.Equal("Rua A", lido.EnderecoComercial.Rua);
                Assert.Equal("08:00", lido.MelhoresHorarios.SegundaHorarioDaManha);
                // A lowercase filter must still match "Souza" in count and in the paged list.
                Assert.Equal(1, services.CountPrescritores(usuarioId, new FiltroPrescritorDto { Nome = "souza" }));
                Assert.Single(services.GetListaPaginada(usuarioId, new FiltroPrescritorDto { Nome = "souza" }, 0, 20));
            }
        }

        [Fact]
        public void LoginOfflineEUsuarioLogadoDeixamAConexaoDoServicoAberta()
        {
            var db = new TestDb();
            var usuario = db.AddUsuario("rep@melbevex.test", "senha123");

            using (var services = new UsuarioServices(db.Connect()))
            {
                services.FazerLogin("rep@melbevex.test", "senha123", true);
                Assert.True(services.TemUsuarioNoBanco());

                // The token is added over a second connection while the first service stays in
                // use. GetUsuarioLogado must then see it, so FazerLogin must leave its connection
                // open.
                using (var tokens = new TokenServices(db.Connect()))
                    tokens.Add(new TokenDto { Autenticado = true, DataDeCriacao = DateTime.Now, DataDeExpiracao = DateTime.Now.AddHours(1), TokenDeAcesso = "t", UsuarioId = usuario.Id });
                Assert.Equal("t", services.GetUsuarioLogado(false).UltimoToken.TokenDeAcesso);
                Assert.Equal(usuario.Id, services.GetById(usuario.Id).Id);
            }
        }

        [Fact]
        public void PrescritorLidoSemFilhosEditadoGuardaOsTelefones()
        {
            var db = new TestDb();
            var dto = new PrescritorDto
            {
                Id = Guid.NewGuid(), Nome = "Ana Souza", UsuarioId = Guid.NewGuid(), ContaId = TestDb.ContaId, Ativo = true, DataDeCadastro = DateTime.Now,
                Celular = new TelefoneDto { Id = Guid.NewGuid(), Numero = "9999999", ContaId = TestDb.ContaId },
                Telefone = new TelefoneDto { Id = Guid.NewGuid(), Numero = "3333333", ContaId = TestDb.ContaId },
                EnderecoComercial = new EnderecoDto { Id = Guid.NewGuid(), Rua = "Rua A", Numero = 10, ContaId = TestDb.ContaId },
            };
            dto.CelularId = dto.Celular.Id;
            dto.TelefoneId = dto.Telefone.Id;
            dto.EnderecoComercialId = dto.EnderecoComercial.Id;
            using (var services = new PrescritorServices(db.Connect()))
                services.Add(dto);

            using (var services = new PrescritorServices(db.Connect()))
            {
                // The prescriber is read without children. Edit must not clear the phones and
                // address that this object does not carry.
                var lido = services.GetById(dto.Id);
                lido.Nome = "Ana Souza Lima";
                Assert.True(services.Edit(lido));

                var editado = services.GetById(dto.Id, true);
                Assert.Equal("Ana Souza Lima", editado.Nome);
                Assert.Equal("9999999", editado.Celular.Numero);
                Assert.Equal("3333333", editado.Telefone.Numero);
                Assert.Equal("Rua A", editado.EnderecoComercial.Rua);
            }
        }

        [Fact]
        public void AgendamentosSemFiltroVemTodosDoUsuario()
        {
            var db = new TestDb();
            var usuarioId = Guid.NewGuid();
            var id = Guid.NewGuid();
            using (var services = new AgendamentoServices(db.Connect()))
            {
                // The appointment is three months ahead. With no filter, both GetAll and
                // GetAllWithChildrens must still return it.
                services.Add(new AgendamentoDto { Id = id, UsuarioId = usuarioId, PrescritorId = Guid.NewGuid(), ContaId = TestDb.ContaId, DataDoAgendamento = DateTime.Today.AddMonths(3), DataDeCadastro = DateTime.Now });
                Assert.Equal(id, Assert.Single(services.GetAll(usuarioId)).Id);
                Assert.Equal(id, Assert.Single(services.GetAllWithChildrens(usuarioId, pageSize: 20)).Id);
            }
        }
    }
}

/*
 * Tests the prescriber screens on the simulated phone: the list with paging by scrolling, the name
 * filter, details, the four-step create and edit wizard with CEP lookup through the stub, and
 * geolocation. It also calls PrescritorServices directly for filter, count and paging rules. Some
 * tests check the local database through Gravado, because saved records are flagged Sync until
 * they are synchronised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melbevex.Applications.Services.Prescritores;
using Melbevex.Applications.Services.Prescritores.Dtos;
using Melbevex.Domain.Entities.Enderecos;
using Melbevex.Domain.Entities.Prescritores;
using Melbevex.Domain.Entities.Telefones;
using Melbevex.Util;
using Melbevex.ViewModels;
using Melbevex.Views;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xunit;

namespace Melbevex.Tests
{
    public class PrescritorTests
    {
        /// <summary>
        /// Finishes the wizard once name and CRM are filled in: skips steps 1 and 2, enters a
        /// commercial CEP and number, then saves.
        /// </summary>
        static readonly string[] Passos =
        {
            "tocar Próximo passo", "tocar Próximo passo", "digitar EnderecoComercialCep 01001000",
            "digitar EnderecoComercialNumero 10", "tocar Próximo passo", "tocar Salvar",
        };

        static PhoneSession Lista()
        {
            var s = new PhoneSession();
            s.Entrar();
            s.Run("menu Prescritores");
            return s;
        }

        static List<PrescritorViewModel> Itens(PhoneSession s) =>
            ((ListagemDePrescritoresViewModel)s.Pagina<ListagemDePrescritoresPage>().BindingContext).Prescritores.ToList();

        /// <summary>
        /// Returns null when no prescriber has exactly this name.
        /// </summary>
        static Prescritor Gravado(PhoneSession s, string nome)
        {
            using (var conexao = s.Db.Connect())
                return conexao.Table<Prescritor>().Where(x => x.Nome == nome).FirstOrDefault();
        }

        [Fact]
        public void ListaMostraOsPrimeiros20ComAUltimaVisitaERolarCarregaORestante()
        {
            using (var s = Lista())
            {
                var itens = Itens(s);
                Assert.Equal(20, itens.Count);
                // The first page holds 20 prescribers, in ordinal order by name.
                Assert.Equal(itens.OrderBy(x => x.Nome, StringComparer.Ordinal).Select(x => x.Nome), itens.Select(x => x.Nome));
                // The seeded last visit of this prescriber is today at 08:00.
                Assert.Equal(new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 8, 0, 0),
                    itens.Single(x => x.Nome == "Dr. Gustavo Moreira").DataUltimaVisita);

                // Each scroll loads the next 20. After four scrolls all 45 are present once, so
                // the extra scroll adds no duplicates.
                s.Run("rolar");
                Assert.Equal(40, Itens(s).Count);
                s.Run("rolar", "rolar");
                Assert.Equal(45, Itens(s).Select(x => x.Id).Distinct().Count());
            }
        }

        [Fact]
        public void FiltroPorParteDoNomeMostraSoOsQueCombinamELimpoVoltaATodos()
        {
            using (var s = Lista())
            {
                s.Run("tocar icons8_Filter_96px", "digitar Nome Souza", "tocar icons8_Checkmark_96px");
                Assert.Equal(new[] { "Dra. Ana Paula Souza" }, Itens(s).Select(x => x.Nome));

                // Clearing the filters returns to the first unfiltered page of 20.
                s.Run("tocar icons8_Filter_96px", "tocar Limpar filtros", "tocar icons8_Checkmark_96px");
                Assert.Equal(20, Itens(s).Count);
            }
        }

        [Fact]
        public void DetalhesMostramDadosTelefonesEnderecosEHorariosGravados()
        {
            using (var s = Lista())
            {
                // The chosen prescriber is on the second page, so the list is scrolled first.
                var tela = s.Run("rolar", "linha Mariana");
                Assert.Contains("Dados Gerais", tela);
                Assert.Contains("13/01/1972", tela);
                // "voltar" returns to the details page between tabs.
                Assert.Contains("11987121084", s.Run("tocar Telefones"));
                Assert.Contains("Praça da Sé", s.Run("voltar", "tocar Endereços"));
                Assert.Contains("09:00", s.Run("voltar", "tocar Horários"));
            }
        }

        [Fact]
        public void NovoPrescritorEmQuatroPassosValidaBuscaOCepEFicaParaASincronizacao()
        {
            using (var s = Lista())
            {
                s.Run("tocar BotaoDeAcao", "tocar Próximo passo");
                // The alert lists each missing required field on its own line, after "\n\r - ".
                Assert.Equal("Os seguintes devem ser preenchidos:\n\r - Nome\n\r - CRM", s.Alerta);

                s.Run("responder", "digitar Nome Dra. Zélia Nova", "digitar Crm 99999 SP", "tocar Próximo passo",
                    "digitar Celular 11988887777", "tocar Próximo passo", "digitar EnderecoComercialCep 01001000", "tocar Próximo passo");
                var endereco = s.Pagina<EnderecoDoPrescritorPage>().ViewModel.EnderecoComercial;
                // The CEP lookup through the stub fills street, district, city and state id 35.
                Assert.Equal(("Praça da Sé", "Sé", "São Paulo", 35), (endereco.Rua, endereco.Bairro, endereco.Cidade, endereco.EstadoId));
                // The commercial number is still empty, so the alert ends with it.
                Assert.EndsWith(" - Número comercial", s.Alerta);

                s.Run("responder", "digitar EnderecoComercialNumero 100", "tocar Próximo passo", "digitar SegundaHorarioDaManha 09:00", "tocar Salvar");
                Assert.Contains("[toast] Prescritor incluído.", s.Phone.Messages);
                s.Run("rolar", "rolar");
                // The new prescriber shows up after two scrolls, flagged as waiting for sync.
                Assert.Contains(Itens(s), x => x.Nome == "Dra. Zélia Nova" && x.Sync);

                var gravado = Gravado(s, "Dra. Zélia Nova");
                using (var services = new PrescritorServices(s.Db.Connect()))
                    Assert.Contains(services.GetDataSync(DadosDoUsuarioLogado.UsuarioDto.Id), x => x.Id == gravado.Id);
                using (var conexao = s.Db.Connect())
                {
                    // The phone number is stored formatted: 11988887777 becomes (11) 98888-7777.
                    // The phone record is flagged for sync too.
                    Assert.Equal("(11) 98888-7777", conexao.Find<Telefone>(gravado.CelularId).Numero);
                    Assert.Equal(100, conexao.Find<Endereco>(gravado.EnderecoComercialId).Numero);
                    Assert.True(conexao.Find<Telefone>(gravado.CelularId).Sync);
                }
            }
        }

        [Fact]
        public void EdicaoPelosDetalhesSalvaMantemOsFilhosEMostraAoReabrir()
        {
            using (var s = Lista())
            {
                var antes = Gravado(s, "Dra. Mariana Duarte");
                // The edit goes through the same four steps from the details page and changes one
                // field on each step.
                s.Run("rolar", "linha Mariana", "tocar Editar", "digitar Secretaria Joana", "tocar Próximo passo",
                    "digitar Telefone 1133334444", "tocar Próximo passo", "digitar EnderecoComercialNumero 545", "tocar Próximo passo", "tocar Salvar");
                Assert.Contains("[toast] Edição concluída.", s.Phone.Messages);

                var tela = s.Run("rolar", "linha Mariana");
                Assert.Contains("Joana", tela);
                Assert.Contains("545", s.Run("tocar Endereços"));
                var depois = Gravado(s, "Dra. Mariana Duarte");
                Assert.True(depois.Sync);
                // The same child ids before and after show that phones and address were updated in
                // place, not replaced.
                Assert.Equal((antes.CelularId, antes.TelefoneId, antes.EnderecoComercialId), (depois.CelularId, depois.TelefoneId, depois.EnderecoComercialId));
            }
        }

        [Fact]
        public void LocalizacaoGravaAsCoordenadasOuAvisaSemGps()
        {
            using (var s = Lista())
            {
                try
                {
                    s.Run("tocar BotaoDeAcao", "tocar Gravar localização (Estou no Prescritor)");
                    // With no position set, the app shows a toast instead of saving coordinates.
                    Assert.Contains("[toast] Localização do dispositivo desativada ou indisponível", s.Phone.Messages);

                    // The geolocator is static, so finally resets the position to null for later
                    // tests.
                    CrossGeolocator.Current.Position = new Position(-23.55, -46.63);
                    s.Run("tocar Gravar localização (Estou no Prescritor)", "digitar Nome Dr. Geo", "digitar Crm 1");
                    Assert.Contains("[toast] Localização feita com sucesso!", s.Phone.Messages);
                    s.Run(Passos);
                    var gravado = Gravado(s, "Dr. Geo");
                    // The coordinates are saved with the prescriber once the wizard is completed.
                    Assert.Equal((-23.55, -46.63), (gravado.Latitude.Value, gravado.Longitude.Value));
                }
                finally
                {
                    CrossGeolocator.Current.Position = null;
                }
            }
        }

        [Fact]
        public void FiltroIgnoraCaixaContagemBateComAsPaginasEPendentesEntramSempre()
        {
            using (var s = Lista())
            using (var services = new PrescritorServices(s.Db.Connect()))
            {
                var usuarioId = DadosDoUsuarioLogado.UsuarioDto.Id;
                // Upper case, lower case and a partial "Paula S" each match the same single
                // prescriber in count, page and full list.
                foreach (var nome in new[] { "SOUZA", "souza", "Paula S" })
                {
                    var filtro = new FiltroPrescritorDto { Nome = nome };
                    Assert.Equal(1, services.CountPrescritores(usuarioId, filtro));
                    Assert.Single(services.GetListaPaginada(usuarioId, filtro, 0, 20));
                    Assert.Single(services.GetAll(usuarioId, filtro));
                }

                Assert.Equal(45, services.CountPrescritores(usuarioId, null));
                // Page indexes start at 0. The 45 rows split into 20, 20 and 5, and a page past
                // the end is empty.
                Assert.Equal(new[] { 20, 20, 5, 0 }, Enumerable.Range(0, 4).Select(p => services.GetListaPaginada(usuarioId, null, p, 20).Count));
                // An unknown user sees no prescribers.
                Assert.Equal(0, services.CountPrescritores(Guid.NewGuid(), null));

                using (var conexao = s.Db.Connect())
                    conexao.Execute("update Prescritor set Sync = 1 where Nome = ?", "Dr. Caio Batista");
                // Another prescriber flagged Sync now also counts under the "Souza" filter (1
                // becomes 2), because pending records are included whatever the filter.
                Assert.Equal(2, services.CountPrescritores(usuarioId, new FiltroPrescritorDto { Nome = "Souza" }));
            }
        }

        [Fact]
        public void Passo3ValidaCepCurtoEOEnderecoResidencialSoQuandoTemCep()
        {
            using (var s = Lista())
            {
                s.Run("tocar BotaoDeAcao", "digitar Nome Dr. Valida", "tocar Próximo passo");
                // Only the CRM is reported, because a name was typed.
                Assert.Equal("Os seguintes devem ser preenchidos:\n\r - CRM", s.Alerta);

                // Commercial street and number are filled in, so only the four-digit CEPs and the
                // residential fields are missing. Typing a residential CEP is what makes the
                // residential street and number required.
                s.Run("responder", "digitar Crm 1", "tocar Próximo passo", "tocar Próximo passo",
                    "digitar EnderecoComercialCep 0100", "digitar EnderecoComercialRua Rua A", "digitar EnderecoComercialNumero 1",
                    "digitar EnderecoResidencialCep 4002", "tocar Próximo passo");
                Assert.Equal("Os seguintes devem ser preenchidos:\n\r - CEP comercial (inválido)\n\r - CEP residencial (inválido)\n\r - Rua residencial\n\r - Número residencial", s.Alerta);

                s.Run("responder", "digitar EnderecoResidencialCep 40020000");
                var residencial = s.Pagina<EnderecoDoPrescritorPage>().ViewModel;
                // A full CEP fills the residential city, state and street through the stub.
                Assert.Equal(("Salvador", "BA"), (residencial.EnderecoResidencial.Cidade, residencial.SelectedEstadoResidencial.Uf));
                Assert.False(string.IsNullOrEmpty(residencial.EnderecoResidencial.Rua));
            }
        }
    }
}

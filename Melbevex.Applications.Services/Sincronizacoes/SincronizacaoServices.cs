/*
 * Moves data between the local SQLite store and the server API over HTTP, blocking on every
 * request with .Result. EnviarDados pushes the user's pending local changes and marks them synced
 * only after a success status. GetLiteraturas and GetArquivoDaLiteratura fetch literature lists
 * and files. The two ReceberDados overloads pull server data and write it locally through the
 * services passed in. Those services arrive per call rather than being held; only the second
 * ReceberDados uses the held connection, to run its reads and writes in one transaction that is
 * rolled back on any error.
 */
using Melbevex.Domain.Entities.Contas;
using Melbevex.Applications.Generic;
using Melbevex.Applications.Services.Agendamentos;
using Melbevex.Applications.Services.Prescritores;
using Melbevex.Applications.Services.Sincronizacoes.Dtos;
using Melbevex.Applications.Services.TipoDeObservacoes;
using Melbevex.Applications.Services.Usuarios;
using Melbevex.Applications.Services.Usuarios.Dtos;
using Melbevex.Applications.Services.Vendas;
using Melbevex.Applications.Services.Visitas;
using Melbevex.CrossCutting.Constantes;
using Melbevex.CrossCutting.Exeptions;
using Melbevex.Data.Repository;
using Melbevex.Domain.Entities;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Melbevex.Domain.Entities.Agendamentos;
using Melbevex.Domain.Entities.Prescritores;
using Melbevex.Domain.Entities.Tokens;
using Melbevex.Domain.Entities.Usuarios;
using Melbevex.Domain.Entities.Visitas;
using Melbevex.Domain.Entities.Telefones;
using Melbevex.Domain.Entities.Enderecos;
using Melbevex.Domain.Entities.HorariosPrescritores;
using Melbevex.Domain.Entities.Configuracoes;
using Melbevex.Domain.Entities.Estados;
using Melbevex.Applications.Services.Contas;
using Melbevex.Applications.Services.Estados;
using Melbevex.Applications.Services.CategoriasDasLiteraturas;
using Melbevex.Applications.Services.Literaturas.Dtos;
using Melbevex.Applications.Services.Configuracoes;
using Melbevex.Applications.Services.Contas.Dtos;

namespace Melbevex.Applications.Services.Sincronizacoes
{
    public class SincronizacaoServices : IDisposable
    {
        /// <summary>
        /// Used only for the transaction in the second ReceberDados overload.
        /// </summary>
        readonly SQLiteConnection _context;

        public SincronizacaoServices(SQLiteConnection context)
        {
            _context = context;
        }

        /// <summary>
        /// Does nothing, so the connection given to the constructor stays open after disposal.
        /// </summary>
        public void Dispose()
        { }

        /// <summary>
        /// Push of local changes: the user's pending agendamentos, visitas and prescritores are
        /// read first and decide whether anything is sent.
        /// </summary>
        public void EnviarDados(UsuarioDto usuarioLogado, string token, VisitaServices visitaServices, PrescritorServices prescritorServices, AgendamentoServices agendamentoServices)
        {
            var agendamentos = agendamentoServices.GetDataSync(usuarioLogado.Id);
            var visitas = visitaServices.GetDataSync(usuarioLogado.Id);
            var prescritores = prescritorServices.GetDataSync(usuarioLogado.Id);

            // With all three lists empty the method returns before phones, addresses or schedules
            // are even read, so those alone never trigger a send.
            if (agendamentos.Count == 0 && visitas.Count == 0 && prescritores.Count == 0)
            {
                return;
            }

            // These three are read by conta rather than by user, and only travel alongside at
            // least one pending main record.
            var telefones = prescritorServices.GetTelefonesPrescritoresParaSync(usuarioLogado.ContaId);
            var enderecos = prescritorServices.GetEnderecosPrescritoresParaSync(usuarioLogado.ContaId);
            var horarios = prescritorServices.GetMelhoresHorariosPrescritoresParaSync(usuarioLogado.ContaId);

            using (HttpClient client = new ComunicacaoApi(token).GetHttpClient())
            {
                var sincronizacao = new SincronizacaoDto
                {
                    Agendamentos = agendamentos,
                    Visitas = visitas,
                    Prescritores = prescritores,
                    Telefones = telefones,
                    Enderecos = enderecos,
                    MelhoresHorarios = horarios, 
                    UsuarioId = usuarioLogado.Id
                };
 
                var content = new StringContent(JsonConvert.SerializeObject(sincronizacao), Encoding.UTF8, "application/json");
                // .Result blocks the calling thread until the POST completes; a network failure
                // surfaces here wrapped in an AggregateException.
                var response = client.PostAsync(MelbevexConstants.EnviarAlteracoes, content).Result; 

                if (response.IsSuccessStatusCode)
                {
                    JsonConvert.DeserializeObject<SincronizacaoDto>(response.Content.ReadAsStringAsync().Result);

                    // Marks as synced exactly the Ids that were in the payload; on a non-success
                    // status nothing is marked, so the same records go out again on the next call.
                    prescritorServices.SetStatusSincronizado(prescritores.Select(x => x.Id).ToList(), telefones.Select(x => x.Id).ToList(), enderecos.Select(x => x.Id).ToList(), horarios.Select(x => x.Id).ToList());
                    agendamentoServices.SetStatusSincronizado(agendamentos.Select(x => x.Id).ToList());
                    visitaServices.SetStatusSincronizado(visitas.Select(x => x.Id).ToList());
                }
                else
                {
                    // The response body, when present, is appended so the caller can show the
                    // server's reason.
                    throw new AppException("O Servidor retornou status de erro. " + (response.Content.ReadAsStringAsync().Result ?? string.Empty));
                }
            }
        }

        /// <summary>
        /// Fetches one file by id with a GET and returns it deserialized; a non-success status
        /// throws an AppException with no message.
        /// </summary>
        public ArquivoApiDto GetArquivoDaLiteratura(LiteraturaApiDto literatura, string tokenDeAcesso, Guid arquivoId)
        {
            using (HttpClient client = new ComunicacaoApi(tokenDeAcesso).GetHttpClient())
            {
                // The arquivo id travels in the URL path.
                var response = client.GetAsync(MelbevexConstants.UrlSyncArquivoDaLiteratura + "/" + arquivoId ).Result;
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<ArquivoApiDto>(response.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    throw new AppException();
                }
            }
        }

        /// <summary>
        /// Sends the user id together with the literatures already held, each with its optional
        /// hash, and returns the server's list as deserialized.
        /// </summary>
        public List<LiteraturaApiDto> GetLiteraturas(Guid usuarioId, Guid contaId, string token, List<LiteraturaSincronizadaDto> literaturasExistentes)
        {
            // A failure or a non-success status goes on to the caller, so it is not taken for "no
            // new literature".
            try
            {
                using (HttpClient client = new ComunicacaoApi(token).GetHttpClient())
                {
                    var content = new StringContent(JsonConvert.SerializeObject(new
                    {
                        UsuarioId = usuarioId,
                        LiteraturasExistentes = literaturasExistentes
                    }), Encoding.UTF8, "application/json");

                    var response = client.PostAsync(MelbevexConstants.UrlSyncLiteraturas, content).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<List<LiteraturaApiDto>>(response.Content.ReadAsStringAsync().Result);
                    }
                    throw new AppException("O Servidor retornou status de erro. " + (response.Content.ReadAsStringAsync().Result ?? string.Empty));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Initial pull: GETs everything for the user and upserts it locally. No transaction is
        /// opened, so a failure partway leaves the earlier upserts in place.
        /// </summary>
        public void ReceberDados(Guid usuarioId, string token, VisitaServices visitaServices, PrescritorServices prescritorServices, AgendamentoServices agendamentoServices, TipoDeObservacaoServices tipoDeObservacaoServices, UsuarioServices usuarioServices, ContaServices contaServices, VendaServices vendaServices, EstadoServices estadoServices, CategoriaDaLiteraturaServices categoriaDaLiteraturaServices)
        {

            using (HttpClient client = new ComunicacaoApi(token).GetHttpClient())
            {
                var response = client.GetAsync(MelbevexConstants.UrlSyncInicial + "/" + usuarioId).Result;
                if (response.IsSuccessStatusCode)
                {
                    var result = JsonConvert.DeserializeObject<SincronizacaoDto>(response.Content.ReadAsStringAsync().Result);

                    // A success status can still carry Sucesso false; Erro then becomes the
                    // exception message.
                    if (!result.Sucesso)
                    {
                        throw new AppException(result.Erro);
                    }

                    // Each call writes through its own service; estados go through AddOrEdit
                    // rather than AddOrEditAll.
                    contaServices.AddOrEdit(result.Conta);
                    usuarioServices.AddOrEdit(result.Usuario);
                    tipoDeObservacaoServices.AddOrEditAll(result.TiposDeObservacoes);
                    prescritorServices.AddOrEditAll(result.Prescritores);
                    agendamentoServices.AddOrEditAll(result.Agendamentos);
                    visitaServices.AddOrEditAll(result.Visitas);
                    vendaServices.AddOrEditAll(result.Vendas);
                    estadoServices.AddOrEdit(result.Estados);
                    categoriaDaLiteraturaServices.AddOrEditAll(result.CategoriaDasLiteraturas);
                }
                else
                {
                    // Double quotes are stripped from the body, so a JSON string reply such as
                    // "Erro" becomes Erro in the message.
                    throw new AppException(response.Content.ReadAsStringAsync().Result.Replace("\"", string.Empty));
                }
            }
        }

        /// <summary>
        /// Incremental pull: tells the server what the app holds, then upserts the reply. Visitas,
        /// agendamentos and vendas are read from the conta's last sync date; prescritores,
        /// categories and observation types are sent without that date.
        /// </summary>
        public void ReceberDados(Guid usuarioId, Guid contaId, string token, VisitaServices visitaServices, PrescritorServices prescritorServices, AgendamentoServices agendamentoServices, TipoDeObservacaoServices tipoDeObservacaoServices, UsuarioServices usuarioServices, ContaServices contaServices, VendaServices vendaServices, CategoriaDaLiteraturaServices categoriaDaLiteraturaServices, ConfiguracaoServices configuracaoServices)
        {
            using (HttpClient client = new ComunicacaoApi(token).GetHttpClient())
            {
                try
                {

                    // Begun before the reads so that everything up to Commit is in one
                    // transaction; it covers the services' writes only if they use this same
                    // connection.
                    _context.BeginTransaction();

                    DateTime dateSync = configuracaoServices.GetDateSyncByContaId(contaId);
                    var content = new StringContent(JsonConvert.SerializeObject(new SincronizacacoesDataSynDto
                    {
                        Visitas = visitaServices.GetVisitasDoApp(usuarioId, dateSync),
                        Prescritores = prescritorServices.GetPrescritoresDoApp(usuarioId),
                        Agendamentos = agendamentoServices.GetAgendamentosDoApp(usuarioId, dateSync),
                        CategoriaDasLiteraturas = categoriaDaLiteraturaServices.GetCategoriaDasLiteraturasDoApp(usuarioId, contaId),
                        TiposDeObservacoes = tipoDeObservacaoServices.GetTiposDeObservacaoDoApp(usuarioId, contaId),
                        Vendas = vendaServices.GetVendasDoApp(usuarioId, dateSync),
                        UsuarioId = usuarioId
                    }), Encoding.UTF8, "application/json");

                    var response = client.PostAsync(MelbevexConstants.UrlSyncReceberAtualizacoes, content).Result;
                    // A non-success status throws below, like EnviarDados, so the caller shows it.
                    if (response.IsSuccessStatusCode)
                    {
                        var result = JsonConvert.DeserializeObject<SincronizacaoDto>(response.Content.ReadAsStringAsync().Result);

                        if (!result.Sucesso)
                        {
                            // A plain Exception here reaches the second handler, which rolls back
                            // just as the first does.
                            throw new Exception(result.Erro);
                        }

                        contaServices.AddOrEdit(result.Conta);
                        usuarioServices.AddOrEdit(result.Usuario);
                        tipoDeObservacaoServices.AddOrEditAll(result.TiposDeObservacoes);
                        prescritorServices.AddOrEditAll(result.Prescritores);
                        agendamentoServices.AddOrEditAll(result.Agendamentos);
                        visitaServices.AddOrEditAll(result.Visitas);
                        vendaServices.AddOrEditAll(result.Vendas);
                        categoriaDaLiteraturaServices.AddOrEditAll(result.CategoriaDasLiteraturas);
                    }
                    else
                    {
                        throw new AppException("O Servidor retornou status de erro. " + (response.Content.ReadAsStringAsync().Result ?? string.Empty));
                    }

                    // Reached only after every upsert has returned; any throw above skips it and
                    // ends in Rollback.
                    _context.Commit();
                }
                catch (AppException)
                {

                    // The error goes on to the caller after the rollback, so it can show it.
                    _context.Rollback();
                    throw;
                }
                catch (Exception)
                {
                    _context.Rollback();
                    throw;
                }
            }
        }
    }
}

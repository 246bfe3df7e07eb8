/*
 * Manages the local user over one SQLite connection. It offers CRUD through UsuarioRepository, an
 * offline login that matches the email and the MD5Services value of the password, and an online
 * login. When connected, the online login first authenticates against the remote API and downloads
 * the account's data, then looks the user up locally. Every helper service built here receives the
 * same connection, so disposing this service closes it for all of them. Both logins store
 * ManterConectado through Edit, and the online path also attaches the user's last token.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SQLite;
using Melbevex.Data.Repository.Usuarios;
using AutoMapper;
using Melbevex.Domain.Entities.Usuarios;
using Melbevex.Applications.Services.Usuarios.Dtos;
using Melbevex.Applications.Services.Tokens.Dtos;
using Melbevex.Domain.Entities.Usuarios.Builder;
using Melbevex.Applications.Generic;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net;
using Melbevex.CrossCutting.Exeptions;
using Melbevex.Applications.Services.Prescritores;
using Melbevex.Applications.Services.Contas;
using Melbevex.Applications.Services.Estados;
using Melbevex.Applications.Services.Tokens;
using Melbevex.CrossCutting.Services;
using Melbevex.Applications.Services.Visitas;
using Melbevex.CrossCutting.Constantes;
using Melbevex.Applications.Services.TipoDeObservacoes;
using Melbevex.Applications.Services.Sincronizacoes;
using Melbevex.Applications.Services.Vendas;
using Melbevex.Applications.Services.Agendamentos;
using Melbevex.Applications.Services.TipoDeObservacoes.Dto;
using Melbevex.Applications.Services.Contas.Dtos;
using Melbevex.Applications.Services.CategoriasDasLiteraturas;

namespace Melbevex.Applications.Services.Usuarios
{
    public class UsuarioServices : IBaseService<UsuarioDto, Usuario, UsuarioFiltroDto>
    {
        /// <summary>
        /// Connection shared with the repository and with every service this class creates; Dispose
        /// closes it.
        /// </summary>
        private readonly SQLiteConnection _context;
        private readonly UsuarioRepository _repository;

        public UsuarioServices(SQLiteConnection context)
        {
            _context = context;
            _repository = new UsuarioRepository(_context);
        }

        public bool Add(UsuarioDto dto)
        {
            // Null input is reported as false rather than thrown.
            if (dto == null)
                return false;

            return _repository.Insert(MontarEntidade(dto));
        }

        /// <summary>
        /// Takes the entity directly, so there is no DTO mapping here.
        /// </summary>
        public bool AddOrEdit(Usuario usuario)
        {
            return _repository.InsertOrUpdate(usuario);
        }

        public void DeslogarUsuario()
        {
            _repository.DeslogarUsuario();
        }

        /// <summary>
        /// Closing here also ends the connection for every other service built on the same
        /// SQLiteConnection.
        /// </summary>
        public void Dispose()
        {
            _context.Close();
        }

        public bool Edit(UsuarioDto dto)
        {
            if (dto == null)
                return false;

            return _repository.Update(MontarEntidade(dto));
        }

        /// <summary>
        /// Offline login. A null password is hashed as an empty string. With AutoMapper's default
        /// handling of a null source, no local match gives a null result.
        /// </summary>
        public UsuarioDto FazerLogin(string email, string senha, bool manterConectado)
        {
            using (var md5Services = new MD5Services())
            {
                var senhaEncriptada = md5Services.Gerar(senha ?? string.Empty);
                var usuario = _repository.FazerLogin(email, senhaEncriptada);
                var usuarioDto = Mapper.Map<Usuario, UsuarioDto>(usuario);

                if (usuarioDto == null)
                    return usuarioDto;

                if (usuario == null)
                    usuarioDto.PrimeiroLogin = true;

                usuarioDto.ManterConectado = manterConectado;
                // Persists the new ManterConectado flag, while PrimeiroLogin stays on the returned
                // DTO only because MontarEntidade does not copy it.
                this.Edit(usuarioDto);

                return usuarioDto;
            }

        }

        /// <summary>
        /// When isConnected is true, PrimeiroLogin authenticates remotely and downloads data first.
        /// The local lookup is then repeated, so a user who only arrived with that download is
        /// found.
        /// </summary>
        public UsuarioDto FazerLogin(string email, string senha, bool manterConectado, bool isConnected)
        {
            using (var md5Services = new MD5Services())
            {
                // These share this service's connection, so they are not disposed here: that would close it.
                var visitaServices = new VisitaServices(_context);
                var prescritorServices = new PrescritorServices(_context);
                var agendamentoServices = new AgendamentoServices(_context);
                var tipoDeObservacaoServices = new TipoDeObservacaoServices(_context);
                var usuarioServices = new UsuarioServices(_context);
                var contaServices = new ContaServices(_context);
                var tokenServices = new TokenServices(_context);
                var vendaServices = new VendaServices(_context);
                var estadoServices = new EstadoServices(_context);
                var categoriaDaLiteraturaServices = new CategoriaDaLiteraturaServices(_context);
                var senhaEncriptada = md5Services.Gerar(senha ?? "");
                var usuario = _repository.FazerLogin(email, senhaEncriptada);
                var usuarioDto = Mapper.Map<Usuario, UsuarioDto>(usuario);
                if(isConnected == true)
                {
                    PrimeiroLogin(email, senha, visitaServices, prescritorServices, agendamentoServices, tipoDeObservacaoServices, usuarioServices, contaServices, tokenServices, vendaServices, estadoServices, categoriaDaLiteraturaServices);
                    // Replaces the pre-download result; if the remote login returned without
                    // authenticating, this repeats the same local lookup.
                    usuarioDto = Mapper.Map<Usuario, UsuarioDto>(_repository.FazerLogin(email, senhaEncriptada));

                }

                if (usuarioDto == null)
                    return usuarioDto;

                // usuario was read before the download. On a device with no local user, usuario is
                // null but the repeated lookup finds the synced user, so PrimeiroLogin becomes
                // true.
                if (usuario == null)
                    usuarioDto.PrimeiroLogin = true;

                usuarioDto.ManterConectado = manterConectado;
                this.Edit(usuarioDto);

                // Fetched after Edit, so the token goes back to the caller but is not written with
                // the user record.
                usuarioDto.UltimoToken = tokenServices.GetUltimoTokenDoUsuario(usuarioDto.Id, isConnected);
                return usuarioDto;
            }
        }

        public List<UsuarioDto> GetAll(Guid usuarioId, UsuarioFiltroDto filtro)
        {
            return Mapper.Map<List<Usuario>, List<UsuarioDto>>(_repository.GetAll(usuarioId));
        }

        public UsuarioDto GetById(Guid id)
        {
            return Mapper.Map<Usuario, UsuarioDto>(_repository.GetById(id));
        }

        /// <summary>
        /// Returns null when the repository has no logged-in user; otherwise the DTO with its last
        /// token, passing isConnected on to TokenServices.
        /// </summary>
        public UsuarioDto GetUsuarioLogado(bool isConnected )
        {
            var usuario = _repository.GetUsuarioLogado();
            // Shares this service's connection, so it is not disposed here: that would close it.
            var tokenServices = new TokenServices(_context);
            if (usuario != null)
            {
                var usuarioDto = Mapper.Map<Usuario, UsuarioDto>(usuario);
                usuarioDto.UltimoToken = tokenServices.GetUltimoTokenDoUsuario(usuarioDto.Id, isConnected);
                return usuarioDto;
            }
            return null;
        }

        /// <summary>
        /// Copies only the persisted fields; PrimeiroLogin and UltimoToken are not part of the
        /// entity.
        /// </summary>
        public Usuario MontarEntidade(UsuarioDto dto)
        {
            return new UsuarioBuilder()
                .WithContaId(dto.ContaId)
                .WithSenha(dto.Senha)
                .WithEmail(dto.Email)
                .WithManterConectado(dto.ManterConectado)
                .WithDataDeCadastro(dto.DataDeCadastro)
                .WithId(dto.Id)
                .WithApelido(dto.Apelido)
                .WithSync(dto.Sync)
                .Build();
        }

        public bool TemUsuarioNoBanco()
        {
            return _repository.TemUsuarioNoBanco();
        }

        /// <summary>
        /// Posts the raw email and password to MelbevexConstants.UrlLogin and blocks on .Result.
        /// Only a 200 response whose token is Autenticado goes on: the token is stored, then
        /// ReceberDados fills the local tables through the passed services. Any other status, or an
        /// unauthenticated token, returns without error.
        /// </summary>
        private void PrimeiroLogin(string email, string senha, VisitaServices visitaServices, PrescritorServices prescritorServices, AgendamentoServices agendamentoServices, TipoDeObservacaoServices tipoDeObservacaoServices, UsuarioServices usuarioServices, ContaServices contaServices, TokenServices tokenServices, VendaServices vendaServices, EstadoServices estadoServices, CategoriaDaLiteraturaServices categoriaDaLiteraturaServices)
        {


            var dto = new LoginDto { Login = email, Senha = senha };

            try
            {
                using (var client = new ComunicacaoApi().GetHttpClient())
                {
                    var content = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");
                    var response = client.PostAsync(MelbevexConstants.UrlLogin, content).Result;
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<TokenDto>(response.Content.ReadAsStringAsync().Result);
                        if (result.Autenticado)
                        {
                            using (var sincronizacaoServices = new SincronizacaoServices(this._context))
                            {
                                // Stored before ReceberDados runs, so the token is already saved
                                // even if the download then fails.
                                tokenServices.Add(result);
                                // UsuarioId.Value throws when the response has no user id, and
                                // that ends up in the generic catch below.
                                sincronizacaoServices.ReceberDados(result.UsuarioId.Value, result.TokenDeAcesso, visitaServices,
                                                                                                        prescritorServices,
                                                                                                        agendamentoServices,
                                                                                                        tipoDeObservacaoServices,
                                                                                                        usuarioServices,
                                                                                                        contaServices,
                                                                                                        vendaServices,
                                                                                                        estadoServices,
                                                                                                        categoriaDaLiteraturaServices);
                                                                                                      
                            }
                        }
                    }
                }
            }
            catch (AppException e)
            {
                // Keeps the AppException message but rethrows it as a plain Exception, so the
                // original type and stack are lost.
                throw new Exception(e.Message);
            }
            catch (Exception)
            {
                // Every other failure surfaces as this single message: network errors, JSON
                // errors, a null response body or a missing UsuarioId.
                throw new Exception("Não foi possível sincronizar os dados, verifique sua conexão e tente novamente.");
            }

        }
    }
}

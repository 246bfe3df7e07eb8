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
        private readonly SQLiteConnection _context;
        private readonly UsuarioRepository _repository;

        public UsuarioServices(SQLiteConnection context)
        {
            _context = context;
            _repository = new UsuarioRepository(_context);
        }

        public bool Add(UsuarioDto dto)
        {
            if (dto == null)
                return false;

            var x = MontarEntidade(dto);
            return _repository.Insert(x);
        }

        public bool AddOrEdit(Usuario dto)
        {
            return _repository.InsertOrUpdate(dto);
        }

        public void DeslogarUsuario()
        {
            _repository.DeslogarUsuario();
        }

        public void Dispose()
        {
            _context.Close();
        }

        public bool Edit(UsuarioDto dto)
        {
            if (dto == null)
                return false;

            var x = MontarEntidade(dto);

            return _repository.Update(x);
        }

        public UsuarioDto FazerLogin(string email, string senha, bool manterConectado)
        {
            using (var servico = new MD5Services())
            {
                // Shares this service's connection, so it is not disposed here: that would close it.
                var _usuarioServices = new UsuarioServices(_context);
                var senhaEncriptada = servico.Gerar(senha ?? string.Empty);
                var usuario = _repository.FazerLogin(email, senhaEncriptada);
                var response = Mapper.Map<Usuario, UsuarioDto>(usuario);

                if (response == null)
                    return response;

                if (usuario == null)
                    response.PrimeiroLogin = true;

                response.ManterConectado = manterConectado;
                this.Edit(response);

                return response;
            }

        }

        public UsuarioDto FazerLogin(string email, string senha, bool manterConectado, bool isConnected)
        {
            using (var servico = new MD5Services())
            {
                // These share this service's connection, so they are not disposed here: that would close it.
                var _visitaServices = new VisitaServices(_context);
                var _prescritorServices = new PrescritorServices(_context);
                var _agendamentoServices = new AgendamentoServices(_context);
                var _tipoObservacaoServices = new TipoDeObservacaoServices(_context);
                var _usuarioServices = new UsuarioServices(_context);
                var _contaServices = new ContaServices(_context);
                var _tokenServices = new TokenServices(_context);
                var _vendaServices = new VendaServices(_context);
                var _estadoServices = new EstadoServices(_context);
                var _categoriaDaLiteraturaServices = new CategoriaDaLiteraturaServices(_context);
                var senhaEncriptada = servico.Gerar(senha ?? "");
                var usuario = _repository.FazerLogin(email, senhaEncriptada);
                var response = Mapper.Map<Usuario, UsuarioDto>(usuario);
                if(isConnected == true)
                {
                    PrimeiroLogin(email, senha, _visitaServices, _prescritorServices, _agendamentoServices, _tipoObservacaoServices, _usuarioServices, _contaServices, _tokenServices, _vendaServices, _estadoServices, _categoriaDaLiteraturaServices);
                    response = Mapper.Map<Usuario, UsuarioDto>(_repository.FazerLogin(email, senhaEncriptada));

                }

                if (response == null)
                    return response;

                if (usuario == null)
                    response.PrimeiroLogin = true;

                response.ManterConectado = manterConectado;
                this.Edit(response);

                response.UltimoToken = _tokenServices.GetUltimoTokenDoUsuario(response.Id, isConnected);
                return response;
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

        public UsuarioDto GetUsuarioLogado(bool isConnected )
        {
            var usuario = _repository.GetUsuarioLogado();
            // Shares this service's connection, so it is not disposed here: that would close it.
            var _tokenServices = new TokenServices(_context);
            if (usuario != null)
            {
                var token = Mapper.Map<Usuario, UsuarioDto>(usuario);
                token.UltimoToken = _tokenServices.GetUltimoTokenDoUsuario(token.Id, isConnected);
                return token;
            }
            return null;
        }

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

        private void PrimeiroLogin(string email, string senha, VisitaServices _visitaServices, PrescritorServices _prescritorServices, AgendamentoServices _agendamentoServices, TipoDeObservacaoServices _tipoObservacaoServices, UsuarioServices _usuarioServices, ContaServices _contaServices, TokenServices _tokenServices, VendaServices _vendaServices, EstadoServices _estadoServices, CategoriaDaLiteraturaServices _categoriaDaLiteraturaServices)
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
                            using (var _syncService = new SincronizacaoServices(this._context))
                            {
                                _tokenServices.Add(result);
                                _syncService.ReceberDados(result.UsuarioId.Value, result.TokenDeAcesso, _visitaServices,
                                                                                                        _prescritorServices,
                                                                                                        _agendamentoServices,
                                                                                                        _tipoObservacaoServices,
                                                                                                        _usuarioServices,
                                                                                                        _contaServices,
                                                                                                        _vendaServices,
                                                                                                        _estadoServices,
                                                                                                        _categoriaDaLiteraturaServices);
                                                                                                      
                            }
                        }
                    }
                }
            }
            catch (AppException e)
            {
                throw new Exception(e.Message);
            }
            catch (Exception)
            {
                throw new Exception("Não foi possível sincronizar os dados, verifique sua conexão e tente novamente.");
            }

        }
    }
}

/*
 * Stores access tokens in SQLite and hands out a usable token for a user. GetUltimoTokenDoUsuario
 * returns the latest stored token while its expiry is still ahead. Otherwise, when connected, it
 * logs in again with the user's stored e-mail and password, saves the new token and returns it.
 * Every write goes through MontarEntidade, so the nullable dates and ids must be set. Dispose
 * closes the connection passed to the constructor.
 */
using Melbevex.Applications.Generic;
using Melbevex.Applications.Services.Tokens.Dtos;
using Melbevex.Applications.Services.Usuarios;
using Melbevex.Applications.Services.Usuarios.Dtos;
using Melbevex.CrossCutting.Constantes;
using Melbevex.CrossCutting.Exeptions;
using Melbevex.Domain.Entities.Tokens;
using Melbevex.Data.Repository.Usuarios;
using Melbevex.Domain.Entities.Tokens.Builder;
using AutoMapper;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace Melbevex.Applications.Services.Tokens
{
    public class TokenServices : IBaseService<TokenDto, Token, FiltroTokenDto>
    {
        readonly SQLiteConnection _context;
        readonly TokenRepository _repository;

        public TokenServices(SQLiteConnection context)
        {
            _context = context;
            _repository = new TokenRepository(_context);
        }

        public bool Add(TokenDto dto)
        {
            // Any incoming Id is replaced, so each Add stores a new row.
            dto.Id = Guid.NewGuid();
            return _repository.Insert(MontarEntidade(dto));
        }

        public bool AddOrEdit(TokenDto dto)
        {
            return _repository.InsertOrUpdate(MontarEntidade(dto));
        }

        public void Dispose()
        {
            // Closes the connection given to the constructor, even while other services still use
            // it.
            _context.Close();
        }

        public bool Edit(TokenDto dto)
        {
            return _repository.Update(MontarEntidade(dto));
        }

        public List<TokenDto> GetAll(Guid usuarioId, FiltroTokenDto filterDto)
        {
            return Mapper.Map<List<Token>, List<TokenDto>>(_repository.GetAll(usuarioId,x => x.UsuarioId == usuarioId));
        }

        public TokenDto GetById(Guid id)
        {
            return Mapper.Map<Token, TokenDto>(_repository.GetById(id));
        }

        /// <summary>
        /// Pega ultimo token. E verifica se o mesmo ainda é válido.
        /// </summary>
        public TokenDto GetUltimoTokenDoUsuario(Guid usuarioId, bool isConnected)
        {
            var token = Mapper.Map<Token, TokenDto>(_repository.GetUltimoToknDoUsuario(usuarioId));

            // A null expiry compares false, so such a token counts as expired; a token whose
            // expiry is exactly now is still returned.
            if (token != null && token.DataDeExpiracao >= DateTime.Now)
            {
                return token;
            }

            // Offline with no valid token, control falls through to the authentication error
            // below.
            if (isConnected)
            {
                // The user record supplies the stored e-mail and password used to log in again.
                // Shares this service's connection, so it is not disposed here: that would close it.
                UsuarioServices usuarioServices = new UsuarioServices(_context);
                var usuario = usuarioServices.GetById(usuarioId);

                try
                {
                    // No token is passed, since this request is what obtains one.
                    using (HttpClient client = new ComunicacaoApi(null).GetHttpClient())
                    {
                        var loginDto = new LoginDto
                        {
                            Login = usuario.Email,
                            Senha = usuario.Senha
                        };

                        var content = new StringContent(JsonConvert.SerializeObject(loginDto), Encoding.UTF8, "application/json");
                        var response = client.PostAsync(MelbevexConstants.UrlLogin, content).Result;
                        // The body is deserialized whatever the status code; only Autenticado
                        // decides whether the login succeeded.
                        token = JsonConvert.DeserializeObject<TokenDto>(response.Content.ReadAsStringAsync().Result);

                        if (token.Autenticado)
                        {
                            // Add gives the token a fresh Id and stores it; a reply without dates
                            // or user id makes MontarEntidade throw, which the catch turns into
                            // the connection error.
                            Add(token);
                            return token;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure in the request, parsing or saving, including an unknown
                    // usuarioId whose lookup yields null, ends up as this one message.
                    throw new AppException("Ocorreu um erro ao conectar no servidor para gerar o token de autenticação.");
                }
            }
           
            // Reached when offline without a valid token, or when the server answers with
            // Autenticado false.
            throw new AppException("Não foi possível autenticar o usuário. Verifique seu usuário e senha.");
        }

        public Token MontarEntidade(TokenDto dto)
        {
            // Each .Value throws InvalidOperationException when its field is null, so a TokenDto
            // with no DataDeCriacao cannot be stored.
            return new TokenBuilder()
                .WithAutenticado(dto.Autenticado)
                .WithDataDeCriacao(dto.DataDeCriacao.Value)
                .WithDataDeExpiracao(dto.DataDeExpiracao.Value)
                .WithId(dto.Id.Value)
                .WithMensagem(dto.Mensagem)
                .WithTokenDeAcesso(dto.TokenDeAcesso)
                .WithUsuarioId(dto.UsuarioId.Value)
                .Build();
        }
    }
}

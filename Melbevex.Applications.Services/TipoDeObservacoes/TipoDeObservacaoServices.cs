/*
 * Stores TipoDeObservacao records through a repository on the given SQLite connection, mapping to
 * and from TipoDeObservacaoDto. DTOs become entities through the builder before insertion, while
 * entities from the server go straight to upsert, singly or as a list. GetTiposDeObservacaoDoApp
 * reduces the conta's records to Id and change date so a sync can report what the app holds.
 * Dispose closes the repository's connection, which is the one passed in and may be shared.
 */
using Melbevex.Applications.Services.Sincronizacoes.Dtos;
using Melbevex.Applications.Services.TipoDeObservacoes.Dto;
using Melbevex.CrossCutting.Constantes;
using Melbevex.CrossCutting.Exeptions;
using Melbevex.Data.Repository.Usuarios;
using Melbevex.Domain.Entities.TipoDeObservacoes;
using Melbevex.Domain.Entities.TipoDeObservacoes.Builder;
using AutoMapper;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace Melbevex.Applications.Services.TipoDeObservacoes
{
    public class TipoDeObservacaoServices : IDisposable
    {
        public TipoDeObservacaoRepository _repository;

        public TipoDeObservacaoServices(SQLite.SQLiteConnection context)
        {
            _repository = new TipoDeObservacaoRepository(context);
        }

        public bool Add(TipoDeObservacaoDto dto)
        {
            TipoDeObservacao entidade = MontarEntidade(dto);
            return _repository.Insert(entidade);
        }

        public bool AddOrEdit(TipoDeObservacao tipoDeObservacao)
        {
            return _repository.InsertOrUpdate(tipoDeObservacao);
        }

        public void AddOrEdit(List<TipoDeObservacao> tiposDeObservacao)
        {
            _repository.InsertOrUpdate(tiposDeObservacao);
        }

        public void Dispose()
        {
            // Closing here also closes the connection for every other service built on it, so
            // dispose only when that connection is finished.
            _repository._connection.Close();
        }

        public List<TipoDeObservacaoDto> GetAll(Guid usuarioId, Guid contaId)
        {
            // Filters by ContaId; usuarioId is handed to the repository as it is.
            return Mapper.Map<List<TipoDeObservacao>, List<TipoDeObservacaoDto>>(_repository.GetAll(usuarioId, x => x.ContaId == contaId));
        }

        public TipoDeObservacaoDto GetById(Guid id)
        {
            return Mapper.Map<TipoDeObservacao, TipoDeObservacaoDto>(_repository.GetById(id));
        }

        /// <summary>
        /// Same as the list overload of AddOrEdit, under the name the sync code calls.
        /// </summary>
        public void AddOrEditAll(List<TipoDeObservacao> tiposDeObservacoes)
        {
            AddOrEdit(tiposDeObservacoes);
        }

        private TipoDeObservacao MontarEntidade(TipoDeObservacaoDto dto)
        {
            // Copies every audit field from the DTO, including Id, so the stored entity keeps the
            // caller's identity and deletion state.
            return new TipoDeObservacaoBuilder()
                .WithDescricao(dto.Descricao)
                .WithDataDeAlteracao(dto.DataDeAlteracao)
                .WithDataDeCadastro(dto.DataDeCadastro)
                .WithContaId(dto.ContaId)
                .WithDataDeExclusao(dto.DataDeExclusao)
                .WithId(dto.Id)
                .WithExcluido(dto.Excluido)
                .Build();
        }

        public SincronizacaoDataSynDto GetTiposDeObservacaoDoApp(Guid usuarioId, Guid contaId)
        {
            var resultado = _repository.GetAll(usuarioId, x => x.ContaId == contaId);

            return new SincronizacaoDataSynDto
            {
                UsuarioId = usuarioId,
                DataSync = resultado.Select(x => new DataSyncDto { DataDeAlteracao = x.DataDeAlteracao, Id = x.Id }).ToList()
            };
        }
    }
}

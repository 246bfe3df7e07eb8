/*
 * Stores and queries a user's literature records in SQLite through LiteraturaRepository,
 * converting between LiteraturaDto and the Literatura entity. Records enter in three ways. Add and
 * Edit map a DTO with AutoMapper. AddOrEdit rebuilds the entity with LiteraturaBuilder through
 * MontarEntidade. AddOrEditLiteraturaDaApi first turns an API payload into a DTO and then calls
 * AddOrEdit. SalvarArquivo writes the file bytes under the common application data folder before
 * it inserts the row. The connection given to the constructor is shared with the repository and is
 * closed by Dispose.
 */
using Melbevex.Applications.Generic;
using Melbevex.Applications.Services.Literaturas.Dtos;
using Melbevex.Applications.Services.Sincronizacoes.Dtos;
using Melbevex.Data.Repository.Literaturas;
using Melbevex.Domain.Entities.Literaturas;
using Melbevex.Domain.Entities.Literaturas.Builder;
using AutoMapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;

namespace Melbevex.Applications.Services.Literaturas
{
    public class LiteraturaServices : IBaseService<LiteraturaDto, Literatura, FiltroLiteraturaDto>
    {
        private readonly SQLiteConnection _context;
        private readonly LiteraturaRepository _repository;

        #region Constructor

        public LiteraturaServices(SQLiteConnection context)
        {
            _context = context;
            _repository = new LiteraturaRepository(context);
        }

        #endregion Constructor

        #region Public Methods

        public bool Add(LiteraturaDto dto)
        {
            return _repository.Insert(Mapper.Map<LiteraturaDto, Literatura>(dto));
        }

        /// <summary>
        /// Unlike Add and Edit, this builds the entity through MontarEntidade instead of AutoMapper
        /// and hands it to the repository's InsertOrUpdate.
        /// </summary>
        public bool AddOrEdit(LiteraturaDto dto)
        {
            var entity = MontarEntidade(dto);

            return _repository.InsertOrUpdate(entity);
        }

        public void AddOrEditLiteraturaDaApi(LiteraturaApiDto literatura, string fullPath, Guid contaId, Guid usuarioId)
        {
            // Only the first category is kept; an empty list leaves CategoriaDaLiteraturaId null.
            var categoria = literatura.Categorias.FirstOrDefault();

            // Example: Arquivo.Nome "guia" with Extensao "PDF" gives NomeComExtensao "guia.pdf"
            // and Extensao "pdf". Sync starts false, and DataDeCadastro takes the local time of
            // this call.
            var dto = new LiteraturaDto()
            {
                Id = literatura.Id,
                DataDeCadastro = DateTime.Now,
                ContaId = contaId,
                NomeComExtensao = literatura.Arquivo.Nome + "." + literatura.Arquivo.Extensao.ToLower(),
                Extensao = literatura.Arquivo.Extensao.ToLower(),
                CaminhoDaLiteratura = fullPath,
                Sync = false,
                Hash = literatura.HashAlteracao,
                UsuarioId = usuarioId,
                CategoriaDaLiteraturaId = categoria?.Id,
                Nome = literatura.Nome,
                Obrigatoria = literatura.Obrigatoria
            };

            AddOrEdit(dto);

        }

        public int CountLiteraturas(Guid usuarioId, FiltroLiteraturaDto filterDto)
        {
            // Matches the user's rows whose NomeComExtensao contains the filter text, lowering
            // both sides to ignore case. CategoriaId is passed to the repository separately from
            // the predicate.
            return _repository.CountAll(usuarioId, x => x.UsuarioId == usuarioId && x.NomeComExtensao.ToLower().Contains(filterDto.NomeComExtensao.ToLower()), filterDto.CategoriaId);
        }

        public bool Delete(Guid id)
        {
            return _repository.Remove(_repository.GetById(id));
        }

        public void Dispose()
        {
            // Closes the connection passed to the constructor, which is the same object the
            // repository uses.
            _context.Close();
        }

        public bool Edit(LiteraturaDto dto)
        {
            return _repository.Update(Mapper.Map<LiteraturaDto, Literatura>(dto));
        }

        public List<LiteraturaDto> GetAll(Guid usuarioId, FiltroLiteraturaDto filterDto)
        {
            // Uses the same filter as CountLiteraturas, then sorts the returned rows in memory by
            // descending Nome.
            return Mapper.Map<List<Literatura>, List<LiteraturaDto>>
                (_repository.GetAll(usuarioId, x => (x.UsuarioId == usuarioId && x.NomeComExtensao.ToLower().Contains(filterDto.NomeComExtensao.ToLower())), filterDto.CategoriaId).OrderByDescending(x=> x.Nome).ToList());

        }

        public List<LiteraturaSincronizadaDto> GetAllIds(Guid usuarioId)
        {
            // Returns only the Id and Hash of each record. A null or empty repository result
            // becomes an empty list, so the caller never receives null.
            var literaturas = _repository.GetLiteraturasDoUsuario(usuarioId);
            if (literaturas == null || literaturas.Count == 0)
            {
                return new List<LiteraturaSincronizadaDto>();
            }
             
            return literaturas.Select(x => new LiteraturaSincronizadaDto() { Hash = x.Hash, LiteraturaId = x.Id }).ToList() ;
        }

        public List<LiteraturaDto> GetAllPaginado(Guid usuarioId, FiltroLiteraturaDto filterDto, int pagina, int pageSize)
        {
            // Paging is left to the repository; unlike GetAll, no ordering is applied here.
            return Mapper.Map<List<Literatura>, List<LiteraturaDto>>
                (_repository.GetAllPaginado(usuarioId, x => (x.UsuarioId == usuarioId && x.NomeComExtensao.ToLower().Contains(filterDto.NomeComExtensao.ToLower())), filterDto.CategoriaId, pagina, pageSize));
        }

        public LiteraturaDto GetById(Guid id)
        {
            return Mapper.Map<Literatura, LiteraturaDto>(_repository.GetById(id));
        }

        public Literatura MontarEntidade(LiteraturaDto dto)
        {
            return new LiteraturaBuilder()
                                        .WithCaminhoDaLiteratura(dto.CaminhoDaLiteratura)
                                        .WithCategoriaDaLiteraturaId(dto.CategoriaDaLiteraturaId)
                                        .WithNome(dto.Nome)
                                        .WithContaId(dto.ContaId)
                                        .WithDataDeCadastro(dto.DataDeCadastro)
                                        .WithId(dto.Id)
                                        .WithNomeComExtensao(dto.NomeComExtensao)
                                        .WithExtensao(dto.Extensao)
                                        .WithSync(dto.Sync)
                                        .WithUsuarioId(dto.UsuarioId)
                                        .WithObrigatoria(dto.Obrigatoria)
                                        .WithHash(dto.Hash)
                                        .Build();
        }

        public void SalvarArquivo(LiteraturaDto dto, byte[] bytes)
        {

            // Files go straight into the common application data folder, named by NomeComExtensao,
            // with no subfolder.
            var pastaBase = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var caminhoFinal = Path.Combine(pastaBase, dto.NomeComExtensao);
            // Rejects names that resolve outside the base folder. Example with base /base:
            // "../x.pdf" resolves to /x.pdf and throws. A rooted name such as /tmp/x.pdf replaces
            // the base in Path.Combine and also throws.
            if (!EstaDentroDaPasta(pastaBase, caminhoFinal))
            {
                throw new ArgumentException("Nome de arquivo inválido.", nameof(dto));
            }
            // The path is stored on the DTO so the inserted row records where the file went.
            // WriteAllBytes replaces an existing file of the same name. Because the file is
            // written before Add runs, a failing write inserts no row.
            dto.CaminhoDaLiteratura = caminhoFinal;
            File.WriteAllBytes(caminhoFinal, bytes);
            Add(dto);
        }

        #endregion Public Methods

        #region Private Methods

        private static bool EstaDentroDaPasta(string pasta, string caminho)
        {
            // An empty folder stands for the current directory. Adding the trailing separator
            // stops /base from accepting /basement/x.pdf as inside it.
            var pastaCompleta = Path.GetFullPath(string.IsNullOrEmpty(pasta) ? "." : pasta);
            if (!pastaCompleta.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                pastaCompleta += Path.DirectorySeparatorChar;
            }

            // GetFullPath resolves . and .. segments before the prefix test. The comparison is
            // ordinal, so letter case must match exactly.
            return Path.GetFullPath(caminho).StartsWith(pastaCompleta, StringComparison.Ordinal);
        }

        #endregion Private Methods
    }
}

/*
 * Collects the twelve values a Literatura needs through chained With methods, each storing one
 * value and returning the same builder, and Build passes them to the Literatura constructor.
 * Values never given keep their type's default, so the strings, the nullable Guids and
 * DataDeCadastro arrive as null and the two flags as false. There is no DataDeAlteracao field
 * because the Literatura constructor stamps the current time itself.
 */
using Melbevex.Domain.Entities.Contas;
using Melbevex.Domain.Entities.Usuarios;
using Melbevex.Domain.Generic;
using System;

namespace Melbevex.Domain.Entities.Literaturas.Builder
{
    public class LiteraturaBuilder : IBaseBuilder<Literatura>
    {
        public string CaminhoDaLiteratura { get; private set; }
        public Guid? CategoriaDaLiteraturaId { get; private set; }
        public Guid ContaId { get; private set; }
        public DateTime? DataDeCadastro { get; private set; }
        public string Extensao { get; private set; }
        public Guid? Hash { get; private set; }
        public Guid Id { get; private set; }
        public string Nome { get; private set; }
        public string NomeComExtensao { get; private set; }
        public bool Obrigatoria { get; private set; }
        public bool Sync { get; private set; }
        public Guid UsuarioId { get; private set; }

        /// <summary>
        /// Arguments are positional. Id, UsuarioId and ContaId are all Guid and four arguments are
        /// strings, so a reordered argument still compiles and fills the wrong property. Each call
        /// returns a new Literatura with its own change time, and the builder keeps its values, so
        /// it can be reused.
        /// </summary>
        public Literatura Build()
        {
            return new Literatura
            (
                Id,
                UsuarioId,
                CaminhoDaLiteratura,
                NomeComExtensao,
                Extensao,
                ContaId,
                DataDeCadastro,
                Sync,
                Nome,
                CategoriaDaLiteraturaId,
                Obrigatoria,
                Hash
            );
        }

        /// <summary>
        /// Returns this so calls can chain. The builder itself is changed, so a builder shared
        /// between callers shares its values.
        /// </summary>
        public LiteraturaBuilder WithCaminhoDaLiteratura(string caminhoDaLiteratura)
        {
            this.CaminhoDaLiteratura = caminhoDaLiteratura;
            return this;
        }
        public LiteraturaBuilder WithCategoriaDaLiteraturaId(Guid? categoriaDaLiteraturaId)
        {
            this.CategoriaDaLiteraturaId = categoriaDaLiteraturaId;
            return this;
        }

        public LiteraturaBuilder WithContaId(Guid contaId)
        {
            this.ContaId = contaId;
            return this;
        }

        public LiteraturaBuilder WithDataDeCadastro(DateTime? dataDeCadastro)
        {
            this.DataDeCadastro = dataDeCadastro;
            return this;
        }
        public LiteraturaBuilder WithExtensao(string extensao)
        {
            this.Extensao = extensao;
            return this;
        }
        public LiteraturaBuilder WithHash(Guid? hash)
        {
            this.Hash = hash;
            return this;
        }
        public LiteraturaBuilder WithId(Guid id)
        {
            this.Id = id;
            return this;
        }
        public LiteraturaBuilder WithNome(string nome)
        {
            this.Nome = nome;
            return this;
        }
        public LiteraturaBuilder WithNomeComExtensao(string nomeComExtensao)
        {
            this.NomeComExtensao = nomeComExtensao;
            return this;
        }
        public LiteraturaBuilder WithObrigatoria(bool obrigatoria)
        {
            this.Obrigatoria = obrigatoria;
            return this;
        }
        public LiteraturaBuilder WithSync(bool sync)
        {
            this.Sync = sync;
            return this;
        }
        public LiteraturaBuilder WithUsuarioId(Guid usuarioId)
        {
            this.UsuarioId = usuarioId;
            return this;
        }
    }
}

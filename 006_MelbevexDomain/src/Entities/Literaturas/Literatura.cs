using Melbevex.Domain.Entities.CategoriasDasLiteraturas;
using Melbevex.Domain.Entities.Contas;
using Melbevex.Domain.Entities.Usuarios;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace Melbevex.Domain.Entities.Literaturas
{
    /// <summary>
    /// Literature file record; it carries its own primary key rather than inheriting a base entity.
    /// </summary>
    public class Literatura : ILiteratura
    {
        /// <summary>
        /// DataDeAlteracao is not a parameter: construction always stamps it with the local
        /// DateTime.Now.
        /// </summary>
        public Literatura(
       Guid id,
       Guid usuarioId,
       string caminhoDaLiteratura,
       string nomeComExtensao,
       string extensao,
       Guid contaId,
       DateTime? dataDeCadastro,
       bool sync,
       string nome,
       Guid? categoria,
       bool obrigatoria,
       Guid? hash)
        {
            this.SetId(id);
            this.SetUsuarioId(usuarioId);
            this.SetExtensao(extensao);
            this.SetCaminhoDaLiteratura(caminhoDaLiteratura);
            this.SetNomeComExtensao(nomeComExtensao);
            this.SetContaId(contaId);
            this.SetDataDeCadastro(dataDeCadastro);
            this.SetSync(sync);
            // Local time, not UTC, so values compared across devices in different zones can
            // disagree.
            this.SetDataDeAlteracao(DateTime.Now);
            // The categoria parameter is the category Id, not a category object.
            this.SetCategoriaDaLiteraturaId(categoria);
            this.SetNome(nome);
            this.SetObrigatoria(obrigatoria);
            this.SetHash(hash);
        }

        /// <summary>
        /// Used by SQLite-net to materialize rows; DataDeAlteracao then keeps the stored value
        /// instead of the current time.
        /// </summary>
        public Literatura() { }

        /// <summary>
        /// Most properties have private setters, which SQLite-net can still fill when reading rows.
        /// </summary>
        public string CaminhoDaLiteratura { get; private set; }        

        [ForeignKey(typeof(CategoriaDaLiteratura))]
        public Guid? CategoriaDaLiteraturaId { get; set; }

        [ForeignKey(typeof(Conta))]
        public Guid ContaId { get; private set; }
        public DateTime? DataDeAlteracao { get; private set; }
        public DateTime? DataDeCadastro { get; private set; }
        public string Extensao { get; private set; }
        /// <summary>
        /// Hash is kept as a nullable Guid and only stored and returned here.
        /// </summary>
        public Guid? Hash { get; private set; }

        [PrimaryKey]
        public Guid Id { get; set; }
        public string Nome { get; private set; }
        public string NomeComExtensao { get; private set; }
        public bool Obrigatoria { get; private set; }
        public bool Sync { get; private set; }

        [ForeignKey(typeof(Usuario))]
        public Guid UsuarioId { get; private set; }

        public void SetCaminhoDaLiteratura(string caminhoDaLiteratura)
        {
            this.CaminhoDaLiteratura = caminhoDaLiteratura;
        }

        public void SetCategoriaDaLiteraturaId(Guid? categoriaDaLiteraturaId)
        {
            this.CategoriaDaLiteraturaId = categoriaDaLiteraturaId;
        }

        public void SetContaId(Guid contaId)
        {
            this.ContaId = contaId;
        }

        public void SetDataDeAlteracao(DateTime? dataDeAlteracao)
        {
            this.DataDeAlteracao = dataDeAlteracao;
        }

        public void SetDataDeCadastro(DateTime? dataDeCadastro)
        {
            this.DataDeCadastro = dataDeCadastro;
        }

        public void SetExtensao(string extensao)
        {
            this.Extensao = extensao;
        }

        public void SetId(Guid id)
        {
            this.Id = id;
        }

        public void SetNomeComExtensao(string nomeComExtensao)
        {
            this.NomeComExtensao = nomeComExtensao;
        }

        public void SetObrigatoria(bool obrigatoria)
        {
            this.Obrigatoria = obrigatoria;
        }

        public void SetSync(bool sync)
        {
            this.Sync = sync;
        }

        public void SetUsuarioId(Guid usuarioId)
        {
            this.UsuarioId = usuarioId;
        }

        public void SetHash(Guid? hash)
        {
            this.Hash = hash;
        }

        /// <summary>
        /// SetNome is private, so the name can only be given at construction or by the database
        /// load.
        /// </summary>
        private void SetNome(string nome)
        {
            this.Nome = nome;
        }        
    }
}

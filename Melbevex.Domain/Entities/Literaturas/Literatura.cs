/*
 * Holds one Literatura as a SQLite-net row keyed by Id, with ContaId, UsuarioId and the nullable
 * CategoriaDaLiteraturaId marked as foreign keys. LiteraturaBuilder.Build calls the full
 * constructor, which sends each argument through its Set method and stamps DataDeAlteracao with
 * the current local time. The empty constructor serves SQLite-net when it reads rows. The public
 * Set methods are plain assignments, so a loaded object can also be edited field by field.
 */
using Melbevex.Domain.Entities.CategoriasDasLiteraturas;
using Melbevex.Domain.Entities.Contas;
using Melbevex.Domain.Entities.Usuarios;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace Melbevex.Domain.Entities.Literaturas
{
    public class Literatura : ILiteratura
    {
        /// <summary>
        /// DataDeAlteracao is the only property not taken from an argument: it becomes
        /// DateTime.Now. Rebuilding a stored row through this constructor therefore replaces its
        /// change time unless SetDataDeAlteracao is called afterwards.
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
       Guid? categoriaDaLiteraturaId,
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
            this.SetDataDeAlteracao(DateTime.Now);
            this.SetCategoriaDaLiteraturaId(categoriaDaLiteraturaId);
            this.SetNome(nome);
            this.SetObrigatoria(obrigatoria);
            this.SetHash(hash);
        }

        /// <summary>
        /// SQLite-net uses this to create the object before filling its columns through the public
        /// setters. Nothing is stamped here, so a loaded row keeps its stored DataDeAlteracao.
        /// </summary>
        public Literatura() { }

        /// <summary>
        /// Setters are public: SQLite-net maps only properties with a public getter and setter as columns.
        /// </summary>
        public string CaminhoDaLiteratura { get; set; }        

        /// <summary>
        /// Nullable, so a row may have no category; null passes through the constructor and
        /// SetCategoriaDaLiteraturaId unchanged.
        /// </summary>
        [ForeignKey(typeof(CategoriaDaLiteratura))]
        public Guid? CategoriaDaLiteraturaId { get; set; }

        [ForeignKey(typeof(Conta))]
        public Guid ContaId { get; set; }
        public DateTime? DataDeAlteracao { get; set; }
        public DateTime? DataDeCadastro { get; set; }
        public string Extensao { get; set; }
        /// <summary>
        /// Stored as given; this class neither computes nor checks it.
        /// </summary>
        public Guid? Hash { get; set; }

        /// <summary>
        /// Table key. Any Guid is accepted, and a repeated Id only fails when a plain insert hits
        /// the key constraint.
        /// </summary>
        [PrimaryKey]
        public Guid Id { get; set; }
        public string Nome { get; set; }
        public string NomeComExtensao { get; set; }
        public bool Obrigatoria { get; set; }
        public bool Sync { get; set; }

        [ForeignKey(typeof(Usuario))]
        public Guid UsuarioId { get; set; }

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
        /// SetNome is private; the name is given at construction, by the database load or through
        /// the public setter.
        /// </summary>
        private void SetNome(string nome)
        {
            this.Nome = nome;
        }        
    }
}

/*
 * Category record for literature items, stored with sqlite-net and tied to a Conta by ContaId. Its
 * audit fields and their setters come from AbstractBaseEntity.
 */
using SQLite;
using System;
using Melbevex.Domain.Entities.Contas;
using SQLiteNetExtensions.Attributes;
using Melbevex.Domain.Generic;

namespace Melbevex.Domain.Entities.CategoriasDasLiteraturas
{
    public class CategoriaDaLiteratura : AbstractBaseEntity, ICategoriaDaLiteratura
    {
        /// <summary>
        /// Routes each value through its setter. sqlite-net needs the empty constructor below to
        /// materialize rows.
        /// </summary>
        public CategoriaDaLiteratura(Guid id, string nome, Guid contaId, DateTime dataDeCadastro, Guid? usuarioDeCadastroId, bool? excluido, DateTime? dataDeExclusao, Guid? usuarioDeExclusaoId, DateTime? dataDeAlteracao) 
        {
            SetId(id);
            SetContaId(contaId);
            SetNome(nome);
            SetDataDeAlteracao(dataDeAlteracao);
            SetDataDeCadastro(dataDeCadastro);
            SetDataDeExclusao(dataDeExclusao);
            SetExcluido(excluido);
            SetUsuarioDeCadastroId(usuarioDeCadastroId);
            SetUsuarioDeExclusaoId(usuarioDeExclusaoId);
        }

        public CategoriaDaLiteratura()
        {
        }

        /// <summary>
        /// Marks ContaId as the link to the Conta table for sqlite-net-extensions relationships.
        /// </summary>
        [ForeignKey(typeof(Conta))]
        public Guid ContaId { get; set; }
        public string Nome { get; set; }

        public void SetContaId(Guid contaId)
        {
            ContaId = contaId;
        }

        public void SetNome(string nome)
        {
            Nome = nome;
        }
    }
}

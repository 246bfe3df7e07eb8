/*
 * Shared base for persisted entities. It defines Id as the sqlite-net primary key, plus creation,
 * change and deletion dates, a deletion flag and the creating and deleting user ids, each with a
 * plain setter.
 */
using SQLite;
using System;

namespace Melbevex.Domain.Generic
{
    public abstract class AbstractBaseEntity
    {
        public DateTime? DataDeAlteracao { get; set; }

        public DateTime DataDeCadastro { get; set; }

        public DateTime? DataDeExclusao { get; set; }

        public bool Excluido { get; set; }

        [PrimaryKey]
        public Guid Id { get; set; }

        public Guid? UsuarioDeCadastroId { get; set; }

        public Guid? UsuarioDeExclusaoId { get; set; }

        public void SetDataDeAlteracao(DateTime? dataDeAlteracao) =>
            DataDeAlteracao = dataDeAlteracao;

        public void SetDataDeCadastro(DateTime dataDeCadastro) =>
            DataDeCadastro = dataDeCadastro;

        public void SetDataDeExclusao(DateTime? dataDeExclusao) =>
            DataDeExclusao = dataDeExclusao;

        /// <summary>
        /// An explicit value wins; a null falls back to whether DataDeExclusao is set, so callers
        /// must set the deletion date first. For example, with a date set, SetExcluido(null) gives
        /// true, while SetExcluido(false) gives false despite the date.
        /// </summary>
        public void SetExcluido(bool? excluido) =>
            Excluido = excluido ?? DataDeExclusao != null;

        public void SetId(Guid id) =>
            Id = id;

        public void SetUsuarioDeCadastroId(Guid? usuarioDeCadastroId) =>
            UsuarioDeCadastroId = usuarioDeCadastroId;

        public void SetUsuarioDeExclusaoId(Guid? usuarioDeExclusaoId) =>
            UsuarioDeExclusaoId = usuarioDeExclusaoId;
    }
}

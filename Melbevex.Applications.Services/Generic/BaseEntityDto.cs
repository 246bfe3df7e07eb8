/*
 * Audit fields shared by DTOs. When DataDeAlteracao is null, MontarEntidade replaces it with the
 * current time, and Guid.Empty in Id is left as given.
 */
using System;

namespace Melbevex.Applications.Generic
{
    public abstract class BaseEntityDto
    {
        public DateTime DataDeCadastro { get; set; }

        public DateTime? DataDeAlteracao { get; set; }

        public DateTime? DataDeExclusao { get; set; }

        public bool Excluido { get; set; }

        public Guid Id { get; set; }

        public Guid? UsuarioDeCadastroId { get; set; }

        public Guid? UsuarioDeExclusaoId { get; set; }
    }
}

/*
 * Carries a user between UsuarioRepository and callers. UsuarioServices sets ManterConectado,
 * PrimeiroLogin and UltimoToken after mapping, and MontarEntidade leaves PrimeiroLogin and
 * UltimoToken out of the entity.
 */
using System;
using Melbevex.Applications.Generic;

namespace Melbevex.Applications.Services.Usuarios.Dtos
{
    public class UsuarioDto
    {
        public Guid ContaId { get; set; }
        public DateTime? DataDeCadastro { get; set; }
        public string Email { get; set; }
        public Guid Id { get; set; }
        public string Apelido { get; set; }
        public bool Sync { get; set; }
        public string Senha { get; set; }
        public bool ManterConectado { get; set; }
        public Tokens.Dtos.TokenDto UltimoToken { get; set; }
        public bool PrimeiroLogin { get; set; }

    }
}

/*
 * A literature record shape that extends BaseEntityDto with its file as an ArquivoApiDto, account
 * and user ids, a change hash, a mandatory flag, a name and its list of categories.
 */
using Melbevex.Applications.Generic;
using System;
using System.Collections.Generic;

namespace Melbevex.Applications.Services.Literaturas.Dtos
{
    public class LiteraturaApiDto : BaseEntityDto
    {
        public ArquivoApiDto Arquivo { get; set; }
        public Guid? ArquivoId { get; set; }
        public Guid ContaId { get; set; }
        public Guid? HashAlteracao { get; set; }
        public Guid? UsuarioId { get; set; }
        public bool Obrigatoria { get; set; }
        public string Nome { get; set; }
        public List<CategoriaDaLiteraturaDto> Categorias { get; set; }
    }
}

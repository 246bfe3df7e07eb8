/*
 * A local literature record with file path, extension, name with and without extension, category,
 * account, user, mandatory flag, change date and sync state. CategoriaDaLiteraturaId may be null,
 * and CategoriaDaLiteraturaServices gives its "(Sem Categoria)" entry the id Guid.Empty.
 */
using System;

namespace Melbevex.Applications.Services.Literaturas.Dtos
{
    public class LiteraturaDto
    {
        public string CaminhoDaLiteratura { get; set; }
        public Guid? CategoriaDaLiteraturaId { get; set; }
        public Guid ContaId { get; set; }
        public DateTime DataDeAlteracao { get; set; }
        public DateTime? DataDeCadastro { get; set; }
        public string Extensao { get; set; }
        public Guid? Hash { get; set; }
        public Guid Id { get; set; }
        public string Nome { get; set; }
        public string NomeComExtensao { get; set; }
        public bool Obrigatoria { get; set; }
        public bool Sync { get; set; }
        public Guid UsuarioId { get; set; }

    }
}

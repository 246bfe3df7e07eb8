/*
 * Carries one file received from the API: content string, account, extension and name.
 */
using System;

namespace Melbevex.Applications.Services.Literaturas.Dtos
{
    public class ArquivoApiDto
    {
        public string ByteDoArquivo { get; set; }
        public Guid ContaId { get; set; }
        public string Extensao { get; set; }
        public string Nome { get; set; }
    }
}

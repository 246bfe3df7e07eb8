/*
 * Holds a literature category's name and account, plus the shared fields from BaseEntityDto.
 */
using Melbevex.Applications.Generic;
using System;

namespace Melbevex.Applications.Services.Literaturas.Dtos
{
    public class CategoriaDaLiteraturaDto:BaseEntityDto
    {
        public Guid ContaId { get; set; }
        public string Nome { get; set; }
    }
}

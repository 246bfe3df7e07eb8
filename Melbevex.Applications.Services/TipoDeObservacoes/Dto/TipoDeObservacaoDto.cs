/*
 * Adds Descricao, ContaId and a Sync flag to the fields inherited from BaseEntityDto.
 */
using Melbevex.Applications.Generic;
using System;

namespace Melbevex.Applications.Services.TipoDeObservacoes.Dto
{
    public class TipoDeObservacaoDto : BaseEntityDto
	{
        public string Descricao { get; set; }
        public Guid ContaId { get; set; }
        public bool Sync { get; set; }
    }
}

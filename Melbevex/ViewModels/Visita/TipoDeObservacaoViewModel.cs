/*
 * An observation type: its account and its description, plus the base entity members.
 */
using System;
using Melbevex.Applications.Generic;

namespace Melbevex.ViewModels.Visita
{
    public class TipoDeObservacaoViewModel : BaseEntityDto
    {
        public Guid ContaId { get; set; }

        public string Descricao { get; set; }
    }
}

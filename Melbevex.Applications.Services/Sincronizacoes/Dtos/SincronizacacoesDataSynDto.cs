/*
 * Groups one user's id and change-date lists by entity kind, each as a SincronizacaoDataSynDto
 * like the one GetPrescritoresDoApp builds for prescribers.
 */
using Melbevex.Applications.Generic;
using System;

namespace Melbevex.Applications.Services.Sincronizacoes.Dtos
{
    public class SincronizacacoesDataSynDto 
    {
        public SincronizacaoDataSynDto Agendamentos { get; set; }
        public SincronizacaoDataSynDto CategoriaDasLiteraturas { get; set; }        
        public SincronizacaoDataSynDto Prescritores { get; set; }
        public SincronizacaoDataSynDto TiposDeObservacoes { get; set; }
        public Guid UsuarioId { get; set; }
        public SincronizacaoDataSynDto Vendas { get; set; }
        public SincronizacaoDataSynDto Visitas { get; set; }
    }
}

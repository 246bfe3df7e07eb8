/*
 * Settings row keyed by Id. ContaId here has no ForeignKey attribute, and TempoSyncApp holds the
 * chosen sync interval.
 */
using Melbevex.Domain.Entities.Contas;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace Melbevex.Domain.Entities.Configuracoes
{
    public class Configuracao : IConfiguracao
    {
        public Configuracao()
        {

        }

        public Guid ContaId { get; set; }
        [PrimaryKey]
        public Guid Id { get; set; }
        public TempoSyncApp TempoSyncApp { get; set; }
    }
}

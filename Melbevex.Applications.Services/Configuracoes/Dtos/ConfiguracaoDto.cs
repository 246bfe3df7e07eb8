/*
 * Carries one account's sync-window setting between the configuration service and its callers; the
 * filter type has no members.
 */
using System;

namespace Melbevex.Applications.Services.Configuracoes.Dtos
{
	public class ConfiguracaoDto
	{
        public Guid ContaId { get; set; }

        public Guid Id { get; set; }

        public Domain.Entities.Configuracoes.TempoSyncApp TempoSyncApp { get; set; }
    }

	public class ConfiguracaoFilterDto
    {
    }
}

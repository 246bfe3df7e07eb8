/*
 * Pairs a record's Id with its last change time for sync reports.
 */
using System;

namespace Melbevex.Applications.Services.Sincronizacoes.Dtos
{
	public class DataSyncDto {
        public DateTime? DataDeAlteracao { get; set; }
        public Guid Id { get; set; }
    }
}

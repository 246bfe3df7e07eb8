/*
 * Groups the per-record change stamps of one user for sending to the server.
 */
using System;
using System.Collections.Generic;

namespace Melbevex.Applications.Services.Sincronizacoes.Dtos
{
	public class SincronizacaoDataSynDto
	{
		public List<DataSyncDto> DataSync { get; set; }
		public Guid UsuarioId { get; set; }
	}
}

/*
 * Names a literature the app already holds, with its optional hash.
 */
using System;

namespace Melbevex.Applications.Services.Sincronizacoes.Dtos
{
	public class LiteraturaSincronizadaDto {

		public Guid? Hash { get; set; }
		public Guid LiteraturaId { get; set; }
	}
}

/*
 * Carries a phone number with its conta, creation date and sync flag; FiltroTelefoneDto has no
 * filter fields.
 */
using System;

namespace Melbevex.Applications.Services.Telefones.Dtos
{
    public class TelefoneDto 
	{
		public Guid ContaId { get; set; }
		public DateTime? DataDeCadastro { get; set; }
		public Guid Id { get; set; }
		public string Numero { get; set; }
		public bool Sync { get; set; }
	}

	public class FiltroTelefoneDto	
	{
		public FiltroTelefoneDto() { }
	}
}

/*
 * Account data exchanged with ContaServices, where MontarEntidade ignores DataDeAlteracao and
 * Sync. The filter type is empty.
 */
using System;

namespace Melbevex.Applications.Services.Contas.Dtos
{
	public class ContaDto
	{
        public DateTime DataDeCadastro { get; set; }

        public DateTime? DataDeAlteracao { get; set; }

        public Guid Id { get; set; }

        public string Nome { get; set; }

        public bool Sync { get; set; }
    }

	public class FiltroContaDto
    {
    }
}

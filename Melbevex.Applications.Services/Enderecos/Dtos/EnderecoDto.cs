/*
 * Address fields used by EnderecoServices. Edit maps them with AutoMapper, and MontarEntidade
 * copies all of them except Sync into EnderecoBuilder. EstadoId and Numero may be null. The filter
 * type is empty.
 */
using System;

namespace Melbevex.Applications.Services.Enderecos.Dtos
{
	public class EnderecoDto
	{
        public string Bairro { get; set; }

        public string Cep { get; set; }

        public string Cidade { get; set; }

        public string Complemento { get; set; }

        public Guid ContaId { get; set; }

        public DateTime? DataDeCadastro { get; set; }

        public int? EstadoId { get; set; }

        public Guid Id { get; set; }

        public int? Numero { get; set; }

        public string Rua { get; set; }

        public bool Sync { get; set; }
    }

	public class FiltroEnderecoDto
    {
    }
}

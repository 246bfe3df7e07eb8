/*
 * Holds one CEP lookup response; Newtonsoft matches JSON keys to these properties
 * case-insensitively by default, so lowercase keys still fill them.
 */
namespace Melbevex.CrossCutting.Services.Dto
{
    public class ViaCepDto
    {
        public string Bairro { get; set; }
        public string CEP { get; set; }
        public string Complemento { get; set; }
        public string GIA { get; set; }
        public int IBGE { get; set; }
        public string Localidade { get; set; }
        public string Logradouro { get; set; }
        public string UF { get; set; }
        public string Unidade { get; set; }
    }
}

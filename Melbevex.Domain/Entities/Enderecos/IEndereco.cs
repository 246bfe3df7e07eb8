/*
 * Address contract that pairs the street fields with setters and adds the IEntity members. Bairro,
 * Cidade and EstadoId exist only on the Endereco class.
 */
using Melbevex.Domain.Generic;


namespace Melbevex.Domain.Entities.Enderecos
{
    public interface IEndereco: IEntity
    {
        string Cep { get; }
        string Complemento { get; }
        int? Numero { get; }
        string Rua { get; }
        
        void SetCep(string cep);

        void SetComplemento(string complemento);      

        void SetNumero(int? numero);

        void SetRua(string rua);
       
    }
}

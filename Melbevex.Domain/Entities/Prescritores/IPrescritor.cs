/*
 * Contract for Prescritor records: contact data, two Endereco objects, three Telefone objects and
 * a HorarioPrescritor, plus the IEntity members. Each related object is paired with a nullable
 * Guid key, except MelhoresHorarios, which has no key here.
 */
using Melbevex.Domain.Entities.Enderecos;
using Melbevex.Domain.Entities.HorariosPrescritores;
using Melbevex.Domain.Entities.Telefones;
using Melbevex.Domain.Entities.Usuarios;
using Melbevex.Domain.Generic;
using System;


namespace Melbevex.Domain.Entities.Prescritores
{
    public interface IPrescritor: IEntity
    {
        /// <summary>
        /// Kept as a string rather than a date, unlike DataNascimento.
        /// </summary>
        string AniversarioSecretaria { get; }
        bool Ativo { get; }
        Telefone Celular { get; }
        Guid? CelularId { get; }
        DateTime? DataNascimento { get; }
        string Email { get; }
        Endereco EnderecoComercial { get; }
        /// <summary>
        /// The interface offers setters only for the related objects, not for these key properties.
        /// </summary>
        Guid? EnderecoComercialId { get; }     
        Endereco EnderecoResidencial { get; }     
        Guid? EnderecoResidencialId { get; }
        HorarioPrescritor MelhoresHorarios { get; }
        string Secretaria { get;}
        Telefone Telefone { get; }       
        Guid? TelefoneId { get; }        
        Telefone TelefoneResidencial { get; }        
        Guid? TelefoneResidencialId { get; }       
        /// <summary>
        /// Nullable, while UsuarioId is required, and each has its own setter.
        /// </summary>
        Guid? UsuarioDeCadastroId { get; }
        Guid UsuarioId { get; }

        void SetAniversarioSecretaria(string aniversarioSecretaria);
        void SetAtivo(bool ativo);
        void SetCelular(Telefone celular);
        void SetDataNascimento(DateTime? dataNascimento);
        void SetEmail(string email);
        void SetEnderecoComercial(Endereco enderecoComercial);
        void SetEnderecoResidencial(Endereco enderecoResidencial);
        void SetMelhoresHorarios(HorarioPrescritor melhoresHorarios);
        void SetSecretaria(string secretaria);
        void SetTelefone(Telefone telefone);
        void SetTelefoneResidencial(Telefone telefoneResidencial);
        void SetUsuarioDeCadastroId(Guid? usuarioDeCadastroId);
        void SetUsuarioId(Guid usuarioId);
    }
}

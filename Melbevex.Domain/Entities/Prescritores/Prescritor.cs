/*
 * Holds one Prescritor as a SQLite-net row that also carries six one-to-one children: three
 * Telefone objects, two Endereco objects and one HorarioPrescritor. Each child sits beside a
 * nullable Id column marked as its foreign key. When the child passed to its Set method is not
 * null, that method copies the child's Id into the column, which SQLiteNetExtensions uses to link
 * the rows. The full constructor, called by PrescritorBuilder.Build, routes all twenty-nine
 * arguments through Set methods. Seven of these, among them SetId, SetDataDeCadastro,
 * SetDataDeAlteracao and the exclusion setters, are inherited from AbstractBaseEntity, since this
 * class does not declare them. The empty constructor lets SQLite-net create instances when reading
 * rows.
 */
using Melbevex.Domain.Entities.Contas;
using Melbevex.Domain.Entities.Enderecos;
using Melbevex.Domain.Entities.HorariosPrescritores;
using Melbevex.Domain.Entities.Telefones;
using Melbevex.Domain.Entities.Usuarios;
using Melbevex.Domain.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace Melbevex.Domain.Entities.Prescritores
{
    public class Prescritor : AbstractBaseEntity, IPrescritor
    {
        /// <summary>
        /// When SQLite-net creates the object here, it assigns columns through the property
        /// setters. The Set methods and their Id copying do not run, so the Id columns hold
        /// whatever was stored.
        /// </summary>
        public Prescritor()
        {
        }

        /// <summary>
        /// Unlike HorarioPrescritor and Literatura, the change time comes from dataDeAlteracao
        /// rather than DateTime.Now, so a row rebuilt from stored values keeps its time. Each
        /// child's Id is read once, inside its Set call, so children must have their Id before they
        /// are passed in.
        /// </summary>
        public Prescritor
        (
            Guid id,
            Guid usuarioId,
            DateTime? dataNascimento,
            string aniversarioSecretaria,
            Telefone celular,
            Guid contaId,
            DateTime dataDeCadastro,
            string email,
            Endereco enderecoComercial,
            Endereco enderecoResidencial,
            HorarioPrescritor melhoresHorarios,
            string secretaria,
            bool sync,
            Telefone telefone,
            Telefone telefoneResidencial,
            string nome,
            string horarioAbertura,
            string horarioFechamento,
            bool ativo,
            Guid? usuarioDeCadastroId,
            Guid? usuarioDeExclusaoId,
            bool? excluido,
            DateTime? dataDeExclusao,
            string cpfCnpj,
            string crm,
            string documentoDeIdentidade,
            DateTime? dataDeAlteracao,
            double? latitude,
            double? longitude
        )
        {
            SetId(id);
            SetDataNascimento(dataNascimento);
            SetAniversarioSecretaria(aniversarioSecretaria);
            SetUsuarioId(usuarioId);
            SetCelular(celular);
            SetContaId(contaId);
            SetDataDeCadastro(dataDeCadastro);
            SetEmail(email);
            SetEnderecoComercial(enderecoComercial);
            SetEnderecoResidencial(enderecoResidencial);
            SetMelhoresHorarios(melhoresHorarios);
            SetSecretaria(secretaria);
            SetSync(sync);
            SetTelefone(telefone);
            SetTelefoneResidencial(telefoneResidencial);
            SetNome(nome);
            SetHorarioAbertura(horarioAbertura);
            SetHorarioFechamento(horarioFechamento);
            SetDataDeAlteracao(dataDeAlteracao);
            SetAtivo(ativo);
            SetUsuarioDeCadastroId(usuarioDeCadastroId);
            SetUsuarioDeExclusaoId(usuarioDeExclusaoId);
            SetExcluido(excluido);
            SetDataDeExclusao(dataDeExclusao);
            SetCrm(crm);
            SetCpfCnpj(cpfCnpj);
            SetDocumentoDeIdentidade(documentoDeIdentidade);
            SetLongitude(longitude);
            SetLatitude(latitude);
        }

        [MaxLength(10)]
        public string AniversarioSecretaria { get; set; }
        public bool Ativo { get; set; }

        /// <summary>
        /// CascadeOperation.All makes SQLiteNetExtensions' WithChildren methods insert, read and
        /// delete the Celular row together with this one. CelularId is the column that actually
        /// records the link.
        /// </summary>
        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public Telefone Celular { get; set; }        
        /// <summary>
        /// Nullable, so a Prescritor can exist without a Celular. It is set by SetCelular from the
        /// child's Id, or directly through its public setter.
        /// </summary>
        [ForeignKey(typeof(Telefone))]
        public Guid? CelularId { get; set; }
        [ForeignKey(typeof(Conta))]
        public Guid ContaId { get; set; }

        [MaxLength(20)]
        public string CpfCnpj { get; set; }

        [MaxLength(20)]
        public string Crm { get; set; }
        public DateTime? DataNascimento { get; set; }

        [MaxLength(20)]
        public string DocumentoDeIdentidade { get; set; }

        /// <summary>
        /// Declared size only; SetEmail neither trims nor checks the address.
        /// </summary>
        [MaxLength(120)]
        public string Email { get; set; }

        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public Endereco EnderecoComercial { get; set; }
        [ForeignKey(typeof(Endereco))]
        public Guid? EnderecoComercialId { get; set; }

        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public Endereco EnderecoResidencial { get; set; }
        [ForeignKey(typeof(Endereco))]
        public Guid? EnderecoResidencialId { get; set; }

        [MaxLength(5)]
        public string HorarioAbertura { get; set; }

        [MaxLength(5)]
        public string HorarioFechamento { get; set; }

        /// <summary>
        /// Both coordinates are nullable and stored as given, with no range check.
        /// </summary>
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }

        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public HorarioPrescritor MelhoresHorarios { get; set; }
        [ForeignKey(typeof(HorarioPrescritor))]
        public Guid? MelhoresHorariosId { get; set; }

        [MaxLength(120)]
        public string Nome { get; set; }

        [MaxLength(120)]
        public string Secretaria { get; set; }
        public bool Sync { get; set; }

        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public Telefone Telefone { get; set; }
        [ForeignKey(typeof(Telefone))]
        public Guid? TelefoneId { get; set; }

        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public Telefone TelefoneResidencial { get; set; }
        [ForeignKey(typeof(Telefone))]
        public Guid? TelefoneResidencialId { get; set; }

        [ForeignKey(typeof(Usuario))]
        public Guid UsuarioId { get; set; }

        public void SetAniversarioSecretaria(string aniversarioSecretaria)
        {
            this.AniversarioSecretaria = aniversarioSecretaria;
        }

        public void SetAtivo(bool ativo)
        {
            this.Ativo = ativo;
        }

        /// <summary>
        /// A non-null Telefone overwrites CelularId with its current Id. Null clears Celular but
        /// leaves CelularId at its previous value. For example, SetCelular(t) followed by
        /// SetCelular(null) leaves Celular null while CelularId still equals t.Id.
        /// </summary>
        public void SetCelular(Telefone celular)
        {
            this.Celular = celular;
            if (celular != null)
            {
                this.CelularId = celular.Id;
            }
        }

        public void SetContaId(Guid contaId)
        {
            this.ContaId = contaId;
        }

        public void SetCpfCnpj(string cpfCnpj)
        {
            this.CpfCnpj = cpfCnpj;
        }

        public void SetCrm(string crm)
        {
            this.Crm = crm;
        }

        public void SetDataNascimento(DateTime? dataNascimento)
        {
            this.DataNascimento = dataNascimento;
        }

        public void SetDocumentoDeIdentidade(string documentoDeIdentidade)
        {
            this.DocumentoDeIdentidade = documentoDeIdentidade;
        }

        public void SetEmail(string email)
        {
            this.Email = email;
        }

        /// <summary>
        /// Same rule as SetCelular: null clears the object but keeps the previous
        /// EnderecoComercialId.
        /// </summary>
        public void SetEnderecoComercial(Endereco enderecoComercial)
        {
            this.EnderecoComercial = enderecoComercial;
            if (enderecoComercial != null)
            {
                this.EnderecoComercialId = enderecoComercial.Id;
            }
        }

        /// <summary>
        /// Null clears EnderecoResidencial but leaves EnderecoResidencialId unchanged; a non-null
        /// address overwrites it with the address's Id.
        /// </summary>
        public void SetEnderecoResidencial(Endereco enderecoResidencial)
        {
            this.EnderecoResidencial = enderecoResidencial;
            if (enderecoResidencial != null)
            {
                this.EnderecoResidencialId = enderecoResidencial.Id;
            }
        }

        public void SetHorarioAbertura(string horarioAbertura)
        {
            this.HorarioAbertura = horarioAbertura;
        }

        public void SetHorarioFechamento(string horarioFechamento)
        {
            this.HorarioFechamento = horarioFechamento;
        }

        public void SetLatitude(double? latitude)
        {
            this.Latitude = latitude;
        }

        public void SetLongitude(double? longitude)
        {
            this.Longitude = longitude;
        }

        /// <summary>
        /// The schedule's Id is copied at this moment. Setting the HorarioPrescritor's Id
        /// afterwards does not update MelhoresHorariosId, and passing null keeps the old value.
        /// </summary>
        public void SetMelhoresHorarios(HorarioPrescritor melhoresHorarios)
        {
            this.MelhoresHorarios = melhoresHorarios;
            if (melhoresHorarios != null)
            {
                this.MelhoresHorariosId = melhoresHorarios.Id;
            }
        }

        public void SetNome(string nome)
        {
            this.Nome = nome;
        }

        public void SetSecretaria(string secretaria)
        {
            this.Secretaria = secretaria;
        }

        public void SetSync(bool sync)
        {
            this.Sync = sync;
        }

        /// <summary>
        /// As with the other children, null leaves TelefoneId as it was.
        /// </summary>
        public void SetTelefone(Telefone telefone)
        {
            this.Telefone = telefone;
            if (telefone != null)
            {
                this.TelefoneId = telefone.Id;
            }
        }

        /// <summary>
        /// Null leaves TelefoneResidencialId as it was; a non-null Telefone replaces it with that
        /// Telefone's Id.
        /// </summary>
        public void SetTelefoneResidencial(Telefone telefoneResidencial)
        {
            this.TelefoneResidencial = telefoneResidencial;
            if (telefoneResidencial != null)
            {
                this.TelefoneResidencialId = telefoneResidencial.Id;
            }
        }

        public void SetUsuarioId(Guid usuarioId)
        {
            this.UsuarioId = usuarioId;
        }
    }
}

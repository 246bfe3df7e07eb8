/*
 * Gathers the twenty-nine values a Prescritor needs through chained With methods and hands them to
 * the Prescritor constructor in Build. Each With method stores one value and returns the same
 * builder, so calls can come in any order before Build. Stored values include references to
 * Telefone, Endereco and HorarioPrescritor objects. Anything not set keeps its type's default,
 * which for the non-nullable DataDeCadastro is default(DateTime) rather than null. Unlike
 * LiteraturaBuilder, this builder carries DataDeAlteracao, and the Prescritor constructor passes
 * it to SetDataDeAlteracao instead of using DateTime.Now.
 */
using Melbevex.Domain.Entities.Enderecos;
using Melbevex.Domain.Entities.HorariosPrescritores;
using Melbevex.Domain.Entities.Telefones;
using Melbevex.Domain.Generic;
using System;

namespace Melbevex.Domain.Entities.Prescritores.Builder
{
    public class PrescritorBuilder : IBaseBuilder<Prescritor>
    {
        public string AniversarioSecretaria { get; private set; }
        public bool Ativo { get; private set; }        
        public Telefone Celular { get; private set; }        
        public Guid ContaId { get; private set; }        
        public string CpfCnpj { get; private set; }        
        public string Crm { get; private set; }        
        /// <summary>
        /// Non-nullable, unlike the DateTime? dates around it. A builder that never calls
        /// WithDataDeCadastro passes default(DateTime), not null, to the constructor.
        /// </summary>
        public DateTime DataDeCadastro { get; private set; }        
        public DateTime? DataDeExclusao { get; private set; }        
        public DateTime? DataNascimento { get; private set; }        
        public string DocumentoDeIdentidade { get; private set; }        
        public string Email { get; private set; }        
        public Endereco EnderecoComercial { get; private set; }        
        public Endereco EnderecoResidencial { get; private set; }        
        /// <summary>
        /// Nullable bool, so three states can reach the constructor: true, false, or null when
        /// never given.
        /// </summary>
        public bool? Excluido { get; private set; }        
        public string HorarioAbertura { get; private set; }        
        public string HorarioFechamento { get; private set; }        
        public Guid Id { get; private set; }        
        /// <summary>
        /// Held by reference. Build passes this same HorarioPrescritor instance to the Prescritor,
        /// which reads its Id at that moment into MelhoresHorariosId, so the schedule's Id should
        /// already be set.
        /// </summary>
        public HorarioPrescritor MelhoresHorarios { get; private set; }        
        public string Nome { get; private set; }        
        public string Secretaria { get; private set; }        
        public bool Sync { get; private set; }        
        public Telefone Telefone { get; private set; }        
        public Telefone TelefoneResidencial { get; private set; }        
        public Guid? UsuarioDeCadastroId { get; private set; }        
        public Guid? UsuarioDeExclusaoId { get; private set; }        
        public Guid UsuarioId { get; private set; }
        public DateTime? DataDeAlteracao { get; private set; }
        /// <summary>
        /// Both coordinates are nullable; an unset one reaches the Prescritor as null rather than
        /// 0.
        /// </summary>
        public double? Longitude { get; private set; }
        public double? Latitude { get; private set; }

        /// <summary>
        /// Arguments are positional and many share a type: Id, UsuarioId and ContaId are Guid;
        /// CpfCnpj, Crm and DocumentoDeIdentidade are strings; Latitude and Longitude are double?.
        /// A swap here still compiles and puts values in the wrong properties. Calling Build twice
        /// gives two Prescritor objects that share the same Telefone, Endereco and
        /// HorarioPrescritor instances.
        /// </summary>
        public Prescritor Build()
        {
            return new Prescritor
            (
                Id,
                UsuarioId,
                DataNascimento,
                AniversarioSecretaria,
                Celular,
                ContaId,
                DataDeCadastro,
                Email,
                EnderecoComercial,
                EnderecoResidencial,
                MelhoresHorarios,
                Secretaria,
                Sync,
                Telefone,
                TelefoneResidencial,
                Nome,
                HorarioAbertura,
                HorarioFechamento,
                Ativo,
                UsuarioDeCadastroId,
                UsuarioDeExclusaoId,
                Excluido,
                DataDeExclusao,
                CpfCnpj,
                Crm,
                DocumentoDeIdentidade,
                DataDeAlteracao,
                Latitude,
                Longitude
            );
        }

        /// <summary>
        /// Latitude and Longitude are set independently, and nothing pairs them, so one can be
        /// given without the other.
        /// </summary>
        public PrescritorBuilder WithLatitude(double? latitude)
        {
            this.Latitude = latitude;
            return this;
        }

        public PrescritorBuilder WithLongitude(double? longitude)
        {
            this.Longitude = longitude;
            return this;
        }

        public PrescritorBuilder WithAniversarioSecretaria(string aniversarioSecretaria)
        {
            this.AniversarioSecretaria = aniversarioSecretaria;
            return this;
        }
        public PrescritorBuilder WithAtivo(bool ativo)
        {
            this.Ativo = ativo;
            return this;
        }
        /// <summary>
        /// Stores the reference only. The Prescritor constructor later copies celular.Id into
        /// CelularId, so an Id set on the Telefone after Build does not reach that foreign key.
        /// </summary>
        public PrescritorBuilder WithCelular(Telefone celular)
        {
            this.Celular = celular;
            return this;
        }
        public PrescritorBuilder WithContaId(Guid contaId)
        {
            this.ContaId = contaId;
            return this;
        }
        public PrescritorBuilder WithCpfCnpj(string cpfCnpj)
        {
            this.CpfCnpj = cpfCnpj;
            return this;
        }
        public PrescritorBuilder WithCrm(string crm)
        {
            this.Crm = crm;
            return this;
        }
        public PrescritorBuilder WithDataDeCadastro(DateTime dataDeCadastro)
        {
            this.DataDeCadastro = dataDeCadastro;
            return this;
        }
        public PrescritorBuilder WithDataDeExclusao(DateTime? dataDeExclusao)
        {
            this.DataDeExclusao = dataDeExclusao;
            return this;
        }
        public PrescritorBuilder WithDataNascimento(DateTime? dataNascimento)
        {
            this.DataNascimento = dataNascimento;
            return this;
        }
        /// <summary>
        /// If never called, null reaches the Prescritor constructor's SetDataDeAlteracao call; no
        /// current time is filled in here.
        /// </summary>
        public PrescritorBuilder WithDataDeAlteracao(DateTime? dataDeAlteracao)
        {
            this.DataDeAlteracao = dataDeAlteracao;
            return this;
        }
        public PrescritorBuilder WithDocumentoDeIdentidade(string documentoDeIdentidade)
        {
            this.DocumentoDeIdentidade = documentoDeIdentidade;
            return this;
        }
        public PrescritorBuilder WithEmail(string email)
        {
            this.Email = email;
            return this;
        }
        public PrescritorBuilder WithEnderecoComercial(Endereco enderecoComercial)
        {
            this.EnderecoComercial = enderecoComercial;
            return this;
        }
        public PrescritorBuilder WithEnderecoResidencial(Endereco enderecoResidencial)
        {
            this.EnderecoResidencial = enderecoResidencial;
            return this;
        }
        public PrescritorBuilder WithExcluido(bool? excluido)
        {
            this.Excluido = excluido;
            return this;
        }
        /// <summary>
        /// A plain string with no format check. Prescritor declares its column with MaxLength(5).
        /// </summary>
        public PrescritorBuilder WithHorarioAbertura(string horarioAbertura)
        {
            this.HorarioAbertura = horarioAbertura;
            return this;
        }

        public PrescritorBuilder WithHorarioFechamento(string horarioFechamento)
        {
            this.HorarioFechamento = horarioFechamento;
            return this;
        }
        public PrescritorBuilder WithId(Guid id)
        {
            this.Id = id;
            return this;
        }
        public PrescritorBuilder WithMelhoresHorarios(HorarioPrescritor melhoresHorarios)
        {
            this.MelhoresHorarios = melhoresHorarios;
            return this;
        }
        public PrescritorBuilder WithNome(string nome)
        {
            this.Nome = nome;
            return this;
        }
        public PrescritorBuilder WithSecretaria(string secretaria)
        {
            this.Secretaria = secretaria;
            return this;
        }
        public PrescritorBuilder WithSync(bool sync)
        {
            this.Sync = sync;
            return this;
        }
        public PrescritorBuilder WithTelefone(Telefone telefone)
        {
            this.Telefone = telefone;
            return this;
        }
        public PrescritorBuilder WithTelefoneResidencial(Telefone telefoneResidencial)
        {
            this.TelefoneResidencial = telefoneResidencial;
            return this;
        }
        public PrescritorBuilder WithUsuarioDeCadastroId(Guid? usuarioDeCadastroId)
        {
            this.UsuarioDeCadastroId = usuarioDeCadastroId;
            return this;
        }
        public PrescritorBuilder WithUsuarioDeExclusaoId(Guid? usuarioDeExclusaoId)
        {
            this.UsuarioDeExclusaoId = usuarioDeExclusaoId;
            return this;
        }
        public PrescritorBuilder WithUsuarioId(Guid usuarioId)
        {
            this.UsuarioId = usuarioId;
            return this;
        }
    }
}

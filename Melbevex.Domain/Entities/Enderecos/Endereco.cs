/*
 * Address record stored with sqlite-net, keyed by a Guid Id and linked to a Conta and optionally
 * to an Estado. It implements IEndereco, and through it IEntity, by declaring those members itself
 * rather than inheriting a base entity. EnderecoBuilder.Build calls the full constructor, and the
 * empty one lets sqlite-net create instances when it reads rows.
 */
using Melbevex.Domain.Entities.Contas;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace Melbevex.Domain.Entities.Enderecos
{
    public class Endereco: IEndereco
    {
        /// <summary>
        /// Leaves DataDeAlteracao null, because only the full constructor sets it.
        /// </summary>
        public Endereco()
        {

        }
        public Endereco(Guid id, string cep, string complemento, Guid contaId, DateTime? dataDeCadastro, int? numero, string rua,string bairro, string cidade, int? estadoId, bool sync)
        {
            SetId(id);
            SetCep(cep);
            SetComplemento(complemento);
            SetContaId(contaId);
            SetDataDeCadastro(dataDeCadastro);
            SetNumero(numero);
            SetRua(rua);
            SetCidade(cidade);
            SetBairro(bairro);
            SetEstadoId(estadoId);
            SetSync(sync);
            // Uses the local DateTime.Now, so each construction, including every Build, records
            // the time of that call.
            SetDataDeAlteracao(DateTime.Now);
        }

        /// <summary>
        /// The MaxLength values set the declared column sizes, but SQLite itself does not reject
        /// longer strings.
        /// </summary>
        [MaxLength(60)]
        public string Bairro { get; set; }
        [MaxLength(8)]
        public string Cep { get; set; }
        [MaxLength(60)]
        public string Cidade { get; set; }
        [MaxLength(120)]
        public string Complemento { get; set; }   
        [ForeignKey(typeof(Conta))]
        public Guid ContaId { get; set; }
        public DateTime? DataDeAlteracao { get; set; }
        public DateTime? DataDeCadastro { get; set; }

        /// <summary>
        /// CascadeRead lets sqlite-net-extensions load the Estado object along with the address
        /// when related objects are read recursively. The property itself is not a column.
        /// </summary>
        [OneToOne(CascadeOperations = CascadeOperation.CascadeRead)]
        public Domain.Entities.Estados.Estado Estado { get; set; }
        /// <summary>
        /// An int? because Estado is keyed by its int CodigoIbge, not by a Guid.
        /// </summary>
        [ForeignKey(typeof(Domain.Entities.Estados.Estado))]
        public int? EstadoId { get; set; }
        [PrimaryKey]
        public Guid Id { get; set; }      
        public int? Numero { get; set; }
        [MaxLength(200)]
        public string Rua { get; set; }
        public bool Sync { get; set; }

        public void SetBairro(string bairro)
        {
            Bairro = bairro;
        }

        public void SetCep(string cep)
        {
            Cep = cep;
        }

        public void SetCidade(string cidade)
        {
            Cidade = cidade;
        }

        public void SetComplemento(string complemento)
        {
            Complemento = complemento;
        }

        public void SetContaId(Guid contaId)
        {
            ContaId = contaId;
        }

        public void SetDataDeAlteracao(DateTime? dataDeAlteracao)
        {
            DataDeAlteracao = dataDeAlteracao;
        }

        public void SetDataDeCadastro(DateTime? dataDeCadastro)
        {
            DataDeCadastro = dataDeCadastro;
        }

        public void SetEstadoId(int? estadoId)
        {
            EstadoId = estadoId;
        }

        public void SetId(Guid id)
        {
          Id = id;
        }

        public void SetNumero(int? numero)
        {
            Numero = numero;
        }

        public void SetRua(string rua)
        {
            Rua = rua;
        }

        public void SetSync(bool sync)
        {
            Sync = sync;
        }
    }
}

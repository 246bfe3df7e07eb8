/*
 * Holds one HorarioPrescritor as a SQLite-net table row: ten short strings, a DaManha and a
 * DaTarde value for each of the prefixes Segunda, Terca, Quarta, Quinta and Sexta, keyed by Id and
 * tied to an account through ContaId. The full constructor routes each argument through its Set
 * method and then stamps DataDeAlteracao with the current local time. The empty constructor serves
 * SQLite-net when it reads rows. Prescritor keeps one instance as MelhoresHorarios and copies its
 * Id into MelhoresHorariosId when it is assigned, so Id must be set before the schedule is handed
 * over.
 */
using Melbevex.Domain.Entities.Contas;
using Melbevex.Domain.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace Melbevex.Domain.Entities.HorariosPrescritores
{
    public class HorarioPrescritor : IHorarioPrescritor
    {
        /// <summary>
        /// SQLite-net needs a parameterless constructor to create the object before it copies a
        /// row's columns in through the public setters.
        /// </summary>
        public HorarioPrescritor()
        {
        }

        /// <summary>
        /// The setter calls are independent: each writes one property and reads none, so their
        /// order does not matter. Null strings are stored as null.
        /// </summary>
        public HorarioPrescritor
        (
            Guid id,
            Guid contaId,
            DateTime? dataDeCadastro,
            bool sync,
            string quartaHorarioDaManha,
            string quartaHorarioDaTarde,
            string quintaHorarioDaManha,
            string quintaHorarioDaTarde,
            string segundaHorarioDaManha,
            string segundaHorarioDaTarde,
            string sextaHorarioDaManha,
            string sextaHorarioDaTarde,
            string tercaHorarioDaManha,
            string tercaHorarioDaTarde
        )
        {
            this.SetId(id);
            this.SetContaId(contaId);
            this.SetDataDeCadastro(dataDeCadastro);
            this.SetSync(sync);
            this.SetQuartaHorarioDaManha(quartaHorarioDaManha);
            this.SetQuartaHorarioDaTarde(quartaHorarioDaTarde);
            this.SetQuintaHorarioDaManha(quintaHorarioDaManha);
            this.SetQuintaHorarioDaTarde(quintaHorarioDaTarde);
            this.SetSegundaHorarioDaManha(segundaHorarioDaManha);
            this.SetSegundaHorarioDaTarde(segundaHorarioDaTarde);
            this.SetSextaHorarioDaManha(sextaHorarioDaManha);
            this.SetSextaHorarioDaTarde(sextaHorarioDaTarde);
            this.SetTercaHorarioDaManha(tercaHorarioDaManha);
            this.SetTercaHorarioDaTarde(tercaHorarioDaTarde);
            // This value is not taken from an argument. Every object built through this
            // constructor gets the current local time, so rebuilding a stored row here replaces
            // its change time unless SetDataDeAlteracao is called afterwards.
            this.SetDataDeAlteracao(DateTime.Now);
        }

        /// <summary>
        /// Marked as a foreign key to Conta for SQLiteNetExtensions; nothing here checks that the
        /// account exists.
        /// </summary>
        [ForeignKey(typeof(Conta))]
        public Guid ContaId { get; set; }
        public DateTime? DataDeAlteracao { get; set; }
        public DateTime? DataDeCadastro { get; set; }

        /// <summary>
        /// Table key. Any Guid is accepted here, and a repeated Id only fails when a plain insert
        /// hits the key constraint.
        /// </summary>
        [PrimaryKey]
        public Guid Id { get; set; }

        /// <summary>
        /// MaxLength(5) sets the declared column size when SQLite-net creates the table. The Set
        /// methods pass strings through untrimmed and unchecked.
        /// </summary>
        [MaxLength(5)]
        public string QuartaHorarioDaManha { get; set; }

        [MaxLength(5)]
        public string QuartaHorarioDaTarde { get; set; }

        [MaxLength(5)]
        public string QuintaHorarioDaManha { get; set; }

        [MaxLength(5)]
        public string QuintaHorarioDaTarde { get; set; }

        [MaxLength(5)]
        public string SegundaHorarioDaManha { get; set; }

        [MaxLength(5)]
        public string SegundaHorarioDaTarde { get; set; }

        [MaxLength(5)]
        public string SextaHorarioDaManha { get; set; }

        [MaxLength(5)]
        public string SextaHorarioDaTarde { get; set; }
        public bool Sync { get; set; }

        [MaxLength(5)]
        public string TercaHorarioDaManha { get; set; }

        [MaxLength(5)]
        public string TercaHorarioDaTarde { get; set; }

        public void SetContaId(Guid contaId)
        {
            this.ContaId = contaId;
        }

        public void SetDataDeAlteracao(DateTime? dataDeAlteracao)
        {
            this.DataDeAlteracao = dataDeAlteracao;
        }

        public void SetDataDeCadastro(DateTime? dataDeCadastro)
        {
            this.DataDeCadastro = dataDeCadastro;
        }

        public void SetId(Guid id)
        {
            this.Id = id;
        }

        public void SetQuartaHorarioDaManha(string quartaHorarioDaManha)
        {
            this.QuartaHorarioDaManha = quartaHorarioDaManha;
        }

        public void SetQuartaHorarioDaTarde(string quartaHorarioDaTarde)
        {
            this.QuartaHorarioDaTarde = quartaHorarioDaTarde;
        }

        public void SetQuintaHorarioDaManha(string quintaHorarioDaManha)
        {
            this.QuintaHorarioDaManha = quintaHorarioDaManha;
        }

        public void SetQuintaHorarioDaTarde(string quintaHorarioDaTarde)
        {
            this.QuintaHorarioDaTarde = quintaHorarioDaTarde;
        }

        public void SetSegundaHorarioDaManha(string segundaHorarioDaManha)
        {
            this.SegundaHorarioDaManha = segundaHorarioDaManha;
        }

        public void SetSegundaHorarioDaTarde(string segundaHorarioDaTarde)
        {
            this.SegundaHorarioDaTarde = segundaHorarioDaTarde;
        }

        public void SetSextaHorarioDaManha(string sextaHorarioDaManha)
        {
            this.SextaHorarioDaManha = sextaHorarioDaManha;
        }

        public void SetSextaHorarioDaTarde(string sextaHorarioDaTarde)
        {
            this.SextaHorarioDaTarde = sextaHorarioDaTarde;
        }

        public void SetSync(bool sync)
        {
            this.Sync = sync;
        }

        public void SetTercaHorarioDaManha(string tercaHorarioDaManha)
        {
            this.TercaHorarioDaManha = tercaHorarioDaManha;
        }

        public void SetTercaHorarioDaTarde(string tercaHorarioDaTarde)
        {
            this.TercaHorarioDaTarde = tercaHorarioDaTarde;
        }
    }
}

/*
 * Fluent builder for HorarioPrescritor. It keeps a manha and a tarde string for each day from
 * Segunda to Sexta, plus the entity fields. Each With method stores one value and returns the
 * builder, and Build passes everything by position to the HorarioPrescritor constructor.
 */
using Melbevex.Domain.Generic;
using System;

namespace Melbevex.Domain.Entities.HorariosPrescritores.Builder
{
    public class HorarioPrescritorBuilder : IBaseBuilder<HorarioPrescritor>
    {
        public Guid ContaId { get; private set; }
        /// <summary>
        /// Nullable, so an unset registration date stays null.
        /// </summary>
        public DateTime? DataDeCadastro { get; private set; }
        public Guid Id { get; private set; }
        /// <summary>
        /// The schedule values are free strings: no format or range is checked here, and any that
        /// are not set stay null.
        /// </summary>
        public string QuartaHorarioDaManha { get; private set; }
        public string QuartaHorarioDaTarde { get; private set; }
        public string QuintaHorarioDaManha { get; private set; }
        public string QuintaHorarioDaTarde { get; private set; }
        public string SegundaHorarioDaManha { get; private set; }
        public string SegundaHorarioDaTarde { get; private set; }
        public string SextaHorarioDaManha { get; private set; }
        public string SextaHorarioDaTarde { get; private set; }
        /// <summary>
        /// Sync defaults to false if WithSync is never called.
        /// </summary>
        public bool Sync { get; private set; }
        public string TercaHorarioDaManha { get; private set; }
        public string TercaHorarioDaTarde { get; private set; }

        /// <summary>
        /// The arguments follow alphabetical property order (Quarta, Quinta, Segunda, Sexta,
        /// Terca), each manha before tarde, rather than weekday order. The constructor's parameters
        /// must match exactly, because every schedule argument is a string and a mismatch would
        /// compile and put times on the wrong day.
        /// </summary>
        public HorarioPrescritor Build()
        {
            return new HorarioPrescritor(Id, ContaId, DataDeCadastro, Sync,QuartaHorarioDaManha,QuartaHorarioDaTarde,QuintaHorarioDaManha,QuintaHorarioDaTarde,SegundaHorarioDaManha,SegundaHorarioDaTarde,SextaHorarioDaManha,SextaHorarioDaTarde,TercaHorarioDaManha,TercaHorarioDaTarde);
        }

        public HorarioPrescritorBuilder WithContaId(Guid contaId)
        {
            ContaId = contaId;
            return this;
        }

        public HorarioPrescritorBuilder WithDataDeCadastro(DateTime? dataDeCadastro)
        {
            DataDeCadastro = dataDeCadastro;
            return this;
        }

        /// <summary>
        /// Id defaults to Guid.Empty when it is not set, and so does ContaId.
        /// </summary>
        public HorarioPrescritorBuilder WithId(Guid id)
        {
            Id = id;
            return this;
        }

        /// <summary>
        /// Stores the value unchanged, and null or empty strings are accepted.
        /// </summary>
        public HorarioPrescritorBuilder WithQuartaHorarioDaManha(string quartaHorarioDaManha)
        {
            QuartaHorarioDaManha = quartaHorarioDaManha;
            return this;
        }

        public HorarioPrescritorBuilder WithQuartaHorarioDaTarde(string quartaHorarioDaTarde)
        {
            QuartaHorarioDaTarde = quartaHorarioDaTarde;
            return this;
        }

        public HorarioPrescritorBuilder WithQuintaHorarioDaManha(string quintaHorarioDaManha)
        {
            QuintaHorarioDaManha = quintaHorarioDaManha;
            return this;
        }

        public HorarioPrescritorBuilder WithQuintaHorarioDaTarde(string quintaHorarioDaTarde)
        {
            QuintaHorarioDaTarde = quintaHorarioDaTarde;
            return this;
        }

        public HorarioPrescritorBuilder WithSegundaHorarioDaManha(string segundaHorarioDaManha)
        {
            SegundaHorarioDaManha = segundaHorarioDaManha;
            return this;
        }

        public HorarioPrescritorBuilder WithSegundaHorarioDaTarde(string segundaHorarioDaTarde)
        {
            SegundaHorarioDaTarde = segundaHorarioDaTarde;
            return this;
        }

        public HorarioPrescritorBuilder WithSextaHorarioDaManha(string sextaHorarioDaManha)
        {
            SextaHorarioDaManha = sextaHorarioDaManha;
            return this;
        }

        public HorarioPrescritorBuilder WithSextaHorarioDaTarde(string sextaHorarioDaTarde)
        {
            SextaHorarioDaTarde = sextaHorarioDaTarde;
            return this;
        }

        public HorarioPrescritorBuilder WithSync(bool sync)
        {
            Sync = sync;
            return this;
        }

        public HorarioPrescritorBuilder WithTercaHorarioDaManha(string tercaHorarioDaManha)
        {
            TercaHorarioDaManha = tercaHorarioDaManha;
            return this;
        }

        public HorarioPrescritorBuilder WithTercaHorarioDaTarde(string tercaHorarioDaTarde)
        {
            TercaHorarioDaTarde = tercaHorarioDaTarde;
            return this;
        }
    }
}

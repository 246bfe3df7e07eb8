/*
 * Holds a prescriber's weekly hours as separate morning and afternoon strings for each day from
 * Segunda to Sexta, together with account id, registration date and sync flag.
 */
using System;

namespace Melbevex.Applications.Services.HorariosPrescritores
{
    public class HorarioPrescritorDto
    {
        public Guid ContaId { get; set; }
        public DateTime? DataDeCadastro { get; set; }
        public Guid Id { get; set; }
        /// <summary>
        /// Each hour is a free-form string, and nothing here constrains its format or checks that a
        /// morning value comes before the afternoon one.
        /// </summary>
        public string QuartaHorarioDaManha { get; set; }
        public string QuartaHorarioDaTarde { get; set; }
        public string QuintaHorarioDaManha { get; set; }
        public string QuintaHorarioDaTarde { get; set; }
        public string SegundaHorarioDaManha { get; set; }
        public string SegundaHorarioDaTarde { get; set; }
        public string SextaHorarioDaManha { get; set; }
        public string SextaHorarioDaTarde { get; set; }
        public bool Sync { get; set; }
        public string TercaHorarioDaManha { get; set; }
        public string TercaHorarioDaTarde { get; set; }
    }
}

/*
 * Contract for the preferred hours of a Prescritor. It has read-only properties for a manha and a
 * tarde string for each day from Segunda to Sexta, each with its own setter, plus the IEntity
 * members. IPrescritor exposes an instance through MelhoresHorarios.
 */
using Melbevex.Domain.Generic;

namespace Melbevex.Domain.Entities.HorariosPrescritores
{
    public interface IHorarioPrescritor: IEntity
    {
        string QuartaHorarioDaManha { get; }
        string QuartaHorarioDaTarde { get; }
        string QuintaHorarioDaManha { get; }
        string QuintaHorarioDaTarde { get; }
        string SegundaHorarioDaManha { get; }
        string SegundaHorarioDaTarde { get; }
        string SextaHorarioDaManha { get; }
        string SextaHorarioDaTarde { get; }
        string TercaHorarioDaManha { get; }
        string TercaHorarioDaTarde { get; }

        /// <summary>
        /// The setters take any string, because the interface imposes no time format.
        /// </summary>
        void SetQuartaHorarioDaManha(string quartaHorarioDaManha);
        void SetQuartaHorarioDaTarde(string quartaHorarioDaTarde);
        void SetQuintaHorarioDaManha(string quintaHorarioDaManha);
        void SetQuintaHorarioDaTarde(string quintaHorarioDaTarde);
        void SetSegundaHorarioDaManha(string segundaHorarioDaManha);
        void SetSegundaHorarioDaTarde(string segundaHorarioDaTarde);
        void SetSextaHorarioDaManha(string sextaHorarioDaManha);
        void SetSextaHorarioDaTarde(string sextaHorarioDaTarde);
        void SetTercaHorarioDaManha(string tercaHorarioDaManha);
        void SetTercaHorarioDaTarde(string tercaHorarioDaTarde);


    }
}

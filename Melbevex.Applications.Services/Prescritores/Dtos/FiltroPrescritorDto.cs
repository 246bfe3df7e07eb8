/*
 * Filter for prescriber queries by name; the constructor gives the name an empty default.
 */
using System;

namespace Melbevex.Applications.Services.Prescritores.Dtos
{
    public class FiltroPrescritorDto
    {
        #region Construtor

        public FiltroPrescritorDto()
        {
            // An empty name is contained in every name, so the default filter matches all rows.
            Nome = String.Empty;
        }

        #endregion Construtor

        #region Propriedades

        public string Nome { get; set; }

        #endregion Propriedades
    }
}

/*
 * Filter for literature queries: an optional category id and text searched inside the file name
 * with its extension.
 */
using System;

namespace Melbevex.Applications.Services.Literaturas.Dtos
{
    public class FiltroLiteraturaDto
    {
        #region Construtor

        public FiltroLiteraturaDto()
        {
            // An empty default matches every name in LiteraturaServices, since every string
            // contains the empty string.
            NomeComExtensao = string.Empty;
        }

        #endregion Construtor

        #region Propriedades

        public Guid? CategoriaId { get; set; }
        public string NomeComExtensao { get; set; }

        #endregion Propriedades
    }
}

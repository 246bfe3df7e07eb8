/*
 * Data for one stored literature file: its local path, its name with and without the extension,
 * the owning account and user, the registration date and a sync flag.
 */
using System;

namespace Melbevex.ViewModels.Literatura
{
    public class LiteraturaViewModel
    {
        #region | Propriedades |

        public string CaminhoDaLiteratura { get; set; }

        public Guid ContaId { get; set; }

        public DateTime? DataDeCadastro { get; set; }

        public string Extensao { get; set; }

        public string Nome { get; set; }

        public Guid Id { get; set; }

        public string NomeComExtensao { get; set; }

        public bool Sync { get; set; }

        public Guid UsuarioId { get; set; }

        #endregion | Propriedades |
    }
}

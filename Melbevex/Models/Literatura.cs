/*
 * Literature model holding a Guid id and a description.
 */
using System;

namespace Melbevex.Models
{
    public class Literatura
    {
        #region | Propriedades |

        public string Descricao { get; set; }

        public Guid Id { get; set; }

        #endregion | Propriedades |
    }
}

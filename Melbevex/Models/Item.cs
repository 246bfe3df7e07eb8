/*
 * Simple model with a string id, a text and a description.
 */
namespace Melbevex.Models
{
    public class Item
    {
        #region | Propriedades |

        public string Id { get; set; }

        public string Text { get; set; }

        public string Description { get; set; }

        #endregion | Propriedades |
    }
}

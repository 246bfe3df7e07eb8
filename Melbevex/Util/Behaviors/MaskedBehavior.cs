/*
 * Formats an Entry's text as the user types, following a mask in which 'X' marks a free character
 * and every other character is a literal. Setting Mask precomputes the literal positions. While
 * the behavior is attached, the TextChanged handler trims text longer than the mask and inserts
 * missing literals. The handler's own writes to Text raise the event again.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Melbevex.Util.Behaviors
{
    public class MaskedBehavior : Behavior<Entry>
    {
        #region | Propriedades |

        private string _mask = "";

        public string Mask
        {
            get { return _mask; }
            set
            {
                // Positions are rebuilt on every assignment, so the handler never uses literals
                // from an earlier mask.
                _mask = value;
                SetPositions();
            }
        }

        #endregion | Propriedades |

        #region | Propriedades Privadas |

        /// <summary>
        /// Maps each mask index to the literal expected there; it is null while the mask is empty,
        /// which turns formatting off.
        /// </summary>
        private IDictionary<int, char> _positions;

        #endregion | Propriedades Privadas |

        #region | Métodos Sobrescritos |

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        #endregion | Métodos Sobrescritos |

        #region | Métodos Privados |

        private void SetPositions()
        {
            if (string.IsNullOrEmpty(Mask))
            {
                _positions = null;
                return;
            }

            var dict = new Dictionary<int, char>();
            for (int i = 0; i < Mask.Length; i++)
            {
                if (Mask[i] != 'X')
                {
                    // For the mask "XX/XX" this holds only {2: '/'}.
                    dict.Add(i, Mask[i]);
                }
            }

            _positions = dict;
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            var entry = sender as Entry;
            var text = entry.Text;

            if (string.IsNullOrWhiteSpace(text) || _positions == null)
            {
                return;
            }

            // Text longer than the mask loses its last character. With "XX/XX", typing "12/345"
            // gives "12/34", and that assignment fires the handler again.
            if (text.Length > _mask.Count())
            {
                entry.Text = text.Remove(text.Length - 1);
                return;
            }

            foreach (var position in _positions)
            {
                // A literal is inserted only once the text reaches its index. Typing "123" under
                // "XX/XX" leaves '3' at index 2, so '/' is inserted to give "12/3". Later
                // positions are checked against the text as it has already grown.
                if (text.Length >= position.Key + 1)
                {
                    var setChar = position.Value.ToString();
                    if (text.Substring(position.Key, 1) != setChar)
                    {
                        text = text.Insert(position.Key, setChar);
                    }
                }
            }

            // Writing only on a change stops the re-raised TextChanged from looping: on the second
            // pass "12/3" already matches.
            if (entry.Text != text)
            {
                entry.Text = text;
            }
        }

        #endregion | Métodos Privados |
    }
}

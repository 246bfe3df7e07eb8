/*
 * Holds a literature filter by optional category and file name; the name starts as an empty
 * string, not null.
 */
using System;

namespace Melbevex.ViewModels
{
    public class FiltroLiteraturaViewModel : BaseViewModel
    {
        public FiltroLiteraturaViewModel()
        {
            NomeComExtensao = String.Empty;
        }
        /// <summary>
        /// The nullable CategoriaId raises no change notification.
        /// </summary>
        public Guid? CategoriaId { get; set; }

        string _nomeComExtensao;
        public string NomeComExtensao
        {
            get => _nomeComExtensao;
            set
            {
                _nomeComExtensao = value;
                OnPropertyChanged(nameof(NomeComExtensao));
            }
        }
    }
}

/*
 * Holds a prescriber filter on one name field that starts as an empty string, so readers never get
 * null at first.
 */
namespace Melbevex.ViewModels
{ 
   public class FiltroPrescritorViewModel:BaseViewModel
    {
        string _nome;
        public string Nome
        {
            get => _nome;
            set
            {
                _nome = value;
                OnPropertyChanged(nameof(Nome));
            }
        }

        public FiltroPrescritorViewModel()
        {
            Nome = string.Empty;
        }
    }
}

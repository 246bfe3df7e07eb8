/*
 * Holds a prescriber's preferred visiting times as ten free-text values, one morning and one
 * afternoon value for each of five named weekdays. Each value raises a change notification when
 * set. A new instance gets its own id, the creation time, Sync set to true and the logged-in
 * user's account id. That means it can only be built once the logged-in user data is in place.
 * PrescritorViewModel creates one for every new prescriber.
 */
using System;
using Melbevex.Util;

namespace Melbevex.ViewModels.Prescritores
{
    public class HorarioPrescritorViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing fields, two per weekday. Their names spell horario in lower case while the
        /// properties use Horario, so a rename must keep each field paired with its property.
        /// </summary>
        private string _quartahorarioDaManha;
        private string _quartahorarioDaTarde;

        private string _quintahorarioDaManha;
        private string _quintahorarioDaTarde;

        private string _segundahorarioDaManha;

        private string _segundahorarioDaTarde;

        private string _sextahorarioDaManha;

        private string _sextahorarioDaTarde;

        private string _tercahorarioDaManha;

        private string _tercahorarioDaTarde;

        /// <summary>
        /// The fresh Guid makes each hours record distinct even before it is saved. The account id
        /// comes from DadosDoUsuarioLogado.UsuarioDto, which must not be null here.
        /// </summary>
        public HorarioPrescritorViewModel()
        {
            Id = Guid.NewGuid();
            DataDeCadastro = DateTime.Now;
            // Sync starts true for every new instance, as in TelefoneViewModel.
            Sync = true;
            ContaId = DadosDoUsuarioLogado.UsuarioDto.ContaId;
        }

        public Guid ContaId { get; set; }

        public DateTime? DataDeCadastro { get; set; }

        public Guid Id { get; set; }

        public bool Sync { get; set; }

        /// <summary>
        /// Each value is stored as given. Nothing checks its format, or that the afternoon value is
        /// later than the morning one.
        /// </summary>
        public string QuartaHorarioDaManha
        {
            get => _quartahorarioDaManha;
            set
            {
                _quartahorarioDaManha = value;
                OnPropertyChanged(nameof(QuartaHorarioDaManha));
            }
        }

        public string QuartaHorarioDaTarde
        {
            get => _quartahorarioDaTarde;
            set
            {
                _quartahorarioDaTarde = value;
                OnPropertyChanged(nameof(QuartaHorarioDaTarde));
            }
        }

        public string QuintaHorarioDaManha
        {
            get => _quintahorarioDaManha;
            set
            {
                _quintahorarioDaManha = value;
                OnPropertyChanged(nameof(QuintaHorarioDaManha));
            }
        }

        public string QuintaHorarioDaTarde
        {
            get => _quintahorarioDaTarde;
            set
            {
                _quintahorarioDaTarde = value;
                OnPropertyChanged(nameof(QuintaHorarioDaTarde));
            }
        }

        public string SegundaHorarioDaManha
        {
            get => _segundahorarioDaManha;
            set
            {
                _segundahorarioDaManha = value;
                OnPropertyChanged(nameof(SegundaHorarioDaManha));
            }
        }

        public string SegundaHorarioDaTarde
        {
            get => _segundahorarioDaTarde;
            set
            {
                _segundahorarioDaTarde = value;
                OnPropertyChanged(nameof(SegundaHorarioDaTarde));
            }
        }

        public string SextaHorarioDaManha
        {
            get => _sextahorarioDaManha;
            set
            {
                _sextahorarioDaManha = value;
                OnPropertyChanged(nameof(SextaHorarioDaManha));
            }
        }

        public string SextaHorarioDaTarde
        {
            get => _sextahorarioDaTarde;
            set
            {
                _sextahorarioDaTarde = value;
                OnPropertyChanged(nameof(SextaHorarioDaTarde));
            }
        }

        public string TercaHorarioDaManha
        {
            get => _tercahorarioDaManha;
            set
            {
                _tercahorarioDaManha = value;
                OnPropertyChanged(nameof(TercaHorarioDaManha));
            }
        }

        public string TercaHorarioDaTarde
        {
            get => _tercahorarioDaTarde;
            set
            {
                _tercahorarioDaTarde = value;
                OnPropertyChanged(nameof(TercaHorarioDaTarde));
            }
        }
    }
}

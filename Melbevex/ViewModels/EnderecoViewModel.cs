/*
 * Holds an address being edited and raises change notifications for the street, number, district,
 * city, state, postal code and complement fields. The constructor gives each instance a new Guid,
 * the current local time as registration date, the logged-in user's account id and Sync set to
 * true. Bound views update through OnPropertyChanged from BaseViewModel.
 */
using Melbevex.Applications.Services.Literaturas;
using Melbevex.Util;
using System;
using SQLite;
using Xamarin.Forms;

namespace Melbevex.ViewModels
{
    public class EnderecoViewModel : BaseViewModel
    {
        #region "Construtor"
        public EnderecoViewModel()
        {
            Id = Guid.NewGuid();
            DataDeCadastro = DateTime.Now;
            // This reads DadosDoUsuarioLogado.UsuarioDto, so user data has to be loaded before an
            // address is created.
            ContaId = DadosDoUsuarioLogado.UsuarioDto.ContaId;
            Sync = true;
        }
        #endregion
        #region "Campos"
        string _cep;
        public string Cep
        {
            get => _cep;
            set
            {
                _cep = value;
                OnPropertyChanged(nameof(Cep));
            }
        }
        string _complemento;
        public string Complemento
        {
            get => _complemento;
            set
            {
                _complemento = value;
                OnPropertyChanged(nameof(Complemento));
            }
        }
        /// <summary>
        /// ContaId, DataDeCadastro, Id and Sync are plain auto properties, so later changes to them
        /// do not refresh bound views.
        /// </summary>
        public Guid ContaId { get; set; }
        public DateTime? DataDeCadastro { get; set; }
        public Guid Id { get; set; }
        int _numero;
        /// <summary>
        /// Being an int, Numero reads 0 when no number has been set.
        /// </summary>
        public int Numero
        {
            get => _numero;
            set
            {
                _numero = value;
                OnPropertyChanged(nameof(Numero));
            }
        }
        string _rua;
        public string Rua
        {
            get => _rua;
            set
            {
                _rua = value;
                OnPropertyChanged(nameof(Rua));
            }
        }
        string _bairro;
        public string Bairro
        {
            get => _bairro;
            set
            {
                _bairro = value;
                OnPropertyChanged(nameof(Bairro));
            }
        }
        string _cidade;
        public string Cidade
        {
            get => _cidade;
            set
            {
                _cidade = value;
                OnPropertyChanged(nameof(Cidade));
            }
        }
        int _estadoId;
        /// <summary>
        /// EstadoId is also an int and reads 0 until a state is chosen.
        /// </summary>
        public int EstadoId
        {
            get => _estadoId;
            set
            {
                _estadoId = value;
                OnPropertyChanged(nameof(EstadoId));
            }
        }
        public bool Sync { get; set; }

        #endregion

    }
}

/*
 * Keeps the editable state of a prescriber: personal data, commercial and residential addresses,
 * phones and best visiting hours. Most text fields raise a change notification when set. The
 * constructor stamps the logged-in user's account and user ids and creates empty child view
 * models. It then loads the list of states and picks each address's state by matching CodigoIbge
 * to the address's EstadoId. Picking a state later writes its code back into the address, which
 * keeps picker and address in step. TelefoneViewModel is a phone entry that gets a new id,
 * creation time, sync flag and account id when built.
 */
using System;
using System.Collections.Generic;
using Melbevex.Applications.Generic;
using Melbevex.Applications.Services.Estados;
using Melbevex.Domain.Entities.Estados;
using Melbevex.ViewModels.Prescritores;
using Melbevex.Util;
using System.Linq;

namespace Melbevex.ViewModels
{
    public class PrescritorViewModel : BaseViewModel
    {
        private string _aniversarioSecretaria;
        private string _cpfCnpj;
        private string _crm;
        private DateTime? _dataNascimento;
        private string _documentoDeIdentidade;
        private string _email;
        private string _horarioAbertura;
        private string _horarioFechamento;
        private Guid _id;
        private string _nome;
        private string _secretaria;
        /// <summary>
        /// These are the states picked for each address, from the Estados list.
        /// </summary>
        private Estado _selectedEstadoComercial;
        private Estado _selectedEstadoResidencial;
        private DateTime _dataUltimaVisita;
        /// <summary>
        /// Needs DadosDoUsuarioLogado.UsuarioDto and its connection to be set already.
        /// CarregarEstados runs last because it reads both addresses, which must exist first.
        /// </summary>
        public PrescritorViewModel()
        {
            DataDeCadastro = DateTime.Now;
            ContaId = DadosDoUsuarioLogado.UsuarioDto.ContaId;
            EnderecoComercial = new EnderecoViewModel();
            Estados = new List<Estado>();
            EnderecoResidencial = new EnderecoViewModel();
            Telefone = new TelefoneViewModel();
            Celular = new TelefoneViewModel();
            TelefoneResidencial = new TelefoneViewModel();
            MelhoresHorarios = new HorarioPrescritorViewModel();
            // The registering user and the owning user both start as the logged-in user.
            UsuarioDeCadastroId = UsuarioId = DadosDoUsuarioLogado.UsuarioDto.Id;
            // The birth date starts at a fixed non-null value instead of null.
            DataNascimento = new DateTime(2000, 1, 1);
            CarregarEstados();
        }

        public DateTime DataUltimaVisita
        {
            get => _dataUltimaVisita;
            set
            {
                _dataUltimaVisita = value;
                OnPropertyChanged(nameof(DataUltimaVisita));
            }
        }

        public string AniversarioSecretaria
        {
            get => _aniversarioSecretaria;
            set
            {
                _aniversarioSecretaria = value;
                OnPropertyChanged(nameof(AniversarioSecretaria));
            }
        }

        /// <summary>
        /// Ativo, ContaId and the other auto-properties raise no change notification.
        /// </summary>
        public bool Ativo { get; set; }

        public TelefoneViewModel Celular { get; set; }

        public Guid ContaId { get; set; }

        public string CpfCnpj
        {
            get => _cpfCnpj;
            set
            {
                _cpfCnpj = value;
                OnPropertyChanged(nameof(CpfCnpj));
            }
        }

        public string Crm
        {
            get => _crm;
            set
            {
                _crm = value;
                OnPropertyChanged(nameof(Crm));
            }
        }

        public DateTime? DataDeCadastro { get; set; }

        public DateTime? DataNascimento
        {
            get => _dataNascimento;
            set
            {
                _dataNascimento = value;
                OnPropertyChanged(nameof(DataNascimento));
            }
        }

        public string DocumentoDeIdentidade
        {
            get => _documentoDeIdentidade;
            set
            {
                _documentoDeIdentidade = value;
                OnPropertyChanged(nameof(DocumentoDeIdentidade));
            }
        }

        public string Email
        {
            get => _email;
            set
            {
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public EnderecoViewModel EnderecoComercial { get; set; }

        public EnderecoViewModel EnderecoResidencial { get; set; }

        public List<Estado> Estados { get; set; }

        public string HorarioAbertura
        {
            get => _horarioAbertura;
            set
            {
                _horarioAbertura = value;
                OnPropertyChanged(nameof(HorarioAbertura));
            }
        }

        public string HorarioFechamento
        {
            get => _horarioFechamento;
            set
            {
                _horarioFechamento = value;
                OnPropertyChanged(nameof(HorarioFechamento));
            }
        }

        public Guid Id
        {
            get => _id;

            set
            {
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public HorarioPrescritorViewModel MelhoresHorarios { get; set; }

        /// <summary>
        /// Computed on each read from Crm: a null, empty or whitespace CRM counts as missing. No
        /// notification is raised for it when Crm changes.
        /// </summary>
        public bool NaoTemCrm => string.IsNullOrWhiteSpace(Crm);

        public string Nome
        {
            get => _nome;
            set
            {
                _nome = value;
                OnPropertyChanged(nameof(Nome));
            }
        }

        public string Secretaria
        {
            get => _secretaria;
            set
            {
                _secretaria = value;
                OnPropertyChanged(nameof(Secretaria));
            }
        }

        /// <summary>
        /// A non-null state copies its CodigoIbge into EnderecoComercial.EstadoId. Setting null
        /// leaves the address's code unchanged.
        /// </summary>
        public Estado SelectedEstadoComercial
        {
            get => _selectedEstadoComercial;
            set
            {
                SetProperty(ref _selectedEstadoComercial, value);
                if (_selectedEstadoComercial != null)
                {
                    EnderecoComercial.EstadoId = _selectedEstadoComercial.CodigoIbge;
                }

                OnPropertyChanged(nameof(SelectedEstadoComercial));
            }
        }

        /// <summary>
        /// Same as the commercial state, but it writes into EnderecoResidencial.EstadoId.
        /// </summary>
        public Estado SelectedEstadoResidencial
        {
            get => _selectedEstadoResidencial;
            set
            {
                SetProperty(ref _selectedEstadoResidencial, value);
                if (_selectedEstadoResidencial != null)
                {
                    EnderecoResidencial.EstadoId = _selectedEstadoResidencial.CodigoIbge;
                }

                OnPropertyChanged(nameof(SelectedEstadoResidencial));
            }
        }

        public bool Sync { get; set; }

        public TelefoneViewModel Telefone { get; set; }

        public TelefoneViewModel TelefoneResidencial { get; set; }

        /// <summary>
        /// The opposite of NaoTemCrm, computed from Crm on each read.
        /// </summary>
        public bool TemCrm => !string.IsNullOrWhiteSpace(Crm);

        public Guid? UsuarioDeCadastroId { get; set; }

        public Guid UsuarioId { get; set; }

        /// <summary>
        /// Reloads every state, then re-picks each address's state by IBGE code. If no state
        /// matches, FirstOrDefault gives null and the address keeps its EstadoId. The constructor
        /// runs this while both addresses are new, so codes filled in later are only picked up by
        /// calling it again.
        /// </summary>
        public void CarregarEstados()
        {
            using (var servicesEstados = new EstadoServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
            {
                // The list is replaced without a change notification for Estados.
                Estados = servicesEstados.GetAll();

                if (EnderecoComercial != null)
                {
                    SelectedEstadoComercial = Estados.FirstOrDefault(x => x.CodigoIbge == EnderecoComercial.EstadoId);
                }

                if (EnderecoResidencial != null)
                {
                    SelectedEstadoResidencial = Estados.FirstOrDefault(x => x.CodigoIbge == EnderecoResidencial.EstadoId);
                }

            }
        }
    }

    /// <summary>
    /// A phone entry whose only notifying field is Numero.
    /// </summary>
    public class TelefoneViewModel : BaseViewModel
    {
        /// <summary>
        /// Each new phone gets a fresh Guid, the current time, Sync set to true and the logged-in
        /// account. It needs the logged-in user data to be in place.
        /// </summary>
        public TelefoneViewModel()
        {
            Id = Guid.NewGuid();
            DataDeCadastro = DateTime.Now;
            Sync = true;
            ContaId = DadosDoUsuarioLogado.UsuarioDto.ContaId;
        }

        public Guid ContaId { get; set; }

        public bool Sync { get; set; }

        public DateTime? DataDeCadastro { get; set; }


        public Guid Id { get; set; }

        public string Numero
        {
            get => _numero;

            set
            {
                _numero = value;
                OnPropertyChanged(nameof(Numero));
            }
        }

        /// <summary>
        /// A private auto-property used as the backing store for Numero.
        /// </summary>
        private string _numero { get; set; }

    }
}

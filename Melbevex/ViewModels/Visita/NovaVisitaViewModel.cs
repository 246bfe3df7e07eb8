/*
 * Holds the state of the form for recording a visit: the visit and next-visit dates, the
 * observation text, the chosen observation type and optional coordinates. The visit date defaults
 * to now, and the next visit to the same instant. The allowed range starts thirty days back and
 * has no upper limit. Most values raise a change notification so bound controls refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Melbevex.Applications.Services.Visitas;
using Melbevex.Util;

namespace Melbevex.ViewModels.Visita
{
    public class NovaVisitaViewModel : BaseViewModel
    {
        private DateTime _dataDaProximaVisita;
        private DateTime _dataDaVisita;

        private string _observacoes;

        private TipoDeObservacaoViewModel _selectedTipoDeObservacao;

        public NovaVisitaViewModel()
        {
            TiposDeObservacoes = new List<TipoDeObservacaoViewModel>();
            // DataMinima and DataMaxima are get-only, fixed when the form is built. For example, a
            // form built at noon accepts visits back to noon thirty days earlier.
            DataMinima = DateTime.Now.AddDays(-30);
            DataDaVisita = DateTime.Now;
            // The next visit starts equal to the visit date; nothing here keeps it later than the
            // visit.
            DataDaProximaVisita = DataDaVisita;
            DataMaxima = DateTime.MaxValue;
        }

        public DateTime DataDaProximaVisita
        {
            get => _dataDaProximaVisita;
            set
            {
                _dataDaProximaVisita = value;
                OnPropertyChanged(nameof(DataDaProximaVisita));
            }
        }

        public DateTime DataDaVisita
        {
            get => _dataDaVisita;
            set
            {
                _dataDaVisita = value;
                OnPropertyChanged(nameof(DataDaVisita));
            }
        }

        public DateTime DataMaxima { get; }

        public DateTime DataMinima { get; }

        public string Observacoes
        {
            get => _observacoes;
            set
            {
                _observacoes = value;
                OnPropertyChanged(nameof(Observacoes));
            }
        }

        public PrescritorViewModel Prescritor { get; set; }

        public TipoDeObservacaoViewModel SelectedTipoDeObservacao
        {
            get => _selectedTipoDeObservacao;
            set
            {
                SetProperty(ref _selectedTipoDeObservacao, value);
                _selectedTipoDeObservacao = value;
                OnPropertyChanged(nameof(SelectedTipoDeObservacao));
            }
        }

        /// <summary>
        /// Write-only: it picks the type with this id from TiposDeObservacoes. An unknown id, or
        /// one set before that list is filled, selects null.
        /// </summary>
        public Guid TipoDeObservacaoId
        {
            set => SelectedTipoDeObservacao = TiposDeObservacoes.FirstOrDefault(x => x.Id == value);
        }

        public List<TipoDeObservacaoViewModel> TiposDeObservacoes { get; set; }

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }
    }
}

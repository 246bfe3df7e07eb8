/*
 * Holds the filter for the visit list: a date window and a prescriber text, and each one raises a
 * property-changed notification when set, so bound controls refresh. A new instance covers the
 * next seven days with an empty prescriber text.
 */
using System;
using AutoMapper;
using Melbevex.Applications.Services.Visitas.Dtos;
using Melbevex.Util;

namespace Melbevex.ViewModels
{
    public class FiltroVisitaViewModel : BaseViewModel
    {
        public FiltroVisitaViewModel()
        {
            // Both ends read DateTime.Now, so the window keeps the time of day. For example, built
            // at 10:00, it runs from 10:00 today to 10:00 seven days later.
            DataInicial = DateTime.Now;
            DataFinal = DateTime.Now.AddDays(7);
            Prescritor = string.Empty;
        }

        /// <summary>
        /// The backing stores are protected auto-properties, so subclasses can set them without
        /// raising a notification.
        /// </summary>
        protected DateTime _dataFinal { get; set; }
        protected DateTime _dataInicial { get; set; }
        protected string _prescritor { get; set; }

        public DateTime DataFinal
        {
            get => _dataFinal;

            set
            {
                _dataFinal = value;
                OnPropertyChanged(nameof(DataFinal));
            }
        }

        public DateTime DataInicial
        {
            get => _dataInicial;

            set
            {
                _dataInicial = value;
                OnPropertyChanged(nameof(DataInicial));
            }
        }

        public string Prescritor
        {
            get => _prescritor;

            set
            {
                _prescritor = value;
                OnPropertyChanged(nameof(Prescritor));
            }
        }
    }
}

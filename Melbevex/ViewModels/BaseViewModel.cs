/*
 * Base view model that raises property-change notifications, tracks busy and loading flags for
 * bound views, and runs data synchronization with the server. Both sync methods throw when there
 * is no connectivity, then open a SQLite connection taken from the logged-in user data and build
 * services on it. Full sync sends local data and then receives server data; the send-only variant
 * stops after sending. Loading and UnLoading move IsBusy and NotLoading together, so views bound
 * to either flag agree.
 */
using Melbevex.Applications.Generic;
using Melbevex.Applications.Services.Agendamentos;
using Melbevex.Applications.Services.CategoriasDasLiteraturas;
using Melbevex.Applications.Services.Configuracoes;
using Melbevex.Applications.Services.Contas;
using Melbevex.Applications.Services.Prescritores;
using Melbevex.Applications.Services.Sincronizacoes;
using Melbevex.Applications.Services.TipoDeObservacoes;
using Melbevex.Applications.Services.Usuarios;
using Melbevex.Applications.Services.Visitas;
using Melbevex.Applications.Services.Vendas;
using Melbevex.CrossCutting.Exeptions;
using Melbevex.Util;
using Plugin.Connectivity;
using SQLite;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;



namespace Melbevex.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {

        public const int PageSize = 20;
        /// <summary>
        /// Starts true, so a new view model reports "not loading" until Loading is called.
        /// </summary>
        bool notLoading = true;
        string title = string.Empty;

        /// <summary>
        /// Connectivity is checked before any connection or service is created, so an offline call
        /// throws AppException and touches no local data.
        /// </summary>
        public void ExecuteSincronizarCommand()
        {

            if(!CrossConnectivity.Current.IsConnected)
            {
                throw new AppException("Sem conexão com a internet para realizar a sincronização.");
            }

            // The nested using blocks dispose in reverse order: every service is disposed before
            // the connection they were built on.
            using (SQLiteConnection conexao = DadosDoUsuarioLogado.Conexao.GetConnection())
            {
                using (SincronizacaoServices sincronizacaoServices = new SincronizacaoServices(conexao))
                {
                    using (VisitaServices visitaServices = new VisitaServices(conexao))
                    {
                        using (PrescritorServices prescritorServices = new PrescritorServices(conexao))
                        {
                            using (AgendamentoServices agendamentoServices = new AgendamentoServices(conexao))
                            {
                                using (TipoDeObservacaoServices tipoDeObservacaoServices = new TipoDeObservacaoServices(conexao))
                                {
                                    using (UsuarioServices usuarioServices = new UsuarioServices(conexao))
                                    {
                                        using (ContaServices contaServices = new ContaServices(conexao))
                                        {
                                            using (VendaServices vendaServices = new VendaServices(conexao))
                                            {
                                                using (ConfiguracaoServices configuracaoServices = new ConfiguracaoServices(conexao))
                                                {
                                                    using (CategoriaDaLiteraturaServices categoriaDaLiteraturaServices = new CategoriaDaLiteraturaServices(conexao))
                                                    {
                                                        // Sending runs before receiving. It takes the whole
                                                        // user DTO and token but only the visit, prescriber
                                                        // and scheduling services.
                                                        sincronizacaoServices.EnviarDados(
                                                         DadosDoUsuarioLogado.UsuarioDto,
                                                         DadosDoUsuarioLogado.Token,
                                                         visitaServices,
                                                         prescritorServices,
                                                         agendamentoServices);

                                                        // Id and ContaId are read from UsuarioDto here, so a
                                                        // null DTO throws NullReferenceException at this
                                                        // point if EnviarDados has not already failed.
                                                        sincronizacaoServices.ReceberDados(
                                                            DadosDoUsuarioLogado.UsuarioDto.Id,
                                                            DadosDoUsuarioLogado.UsuarioDto.ContaId,
                                                            DadosDoUsuarioLogado.Token, 
                                                            visitaServices, 
                                                            prescritorServices, 
                                                            agendamentoServices, 
                                                            tipoDeObservacaoServices, 
                                                            usuarioServices,
                                                            contaServices,
                                                            vendaServices,
                                                            categoriaDaLiteraturaServices,
                                                            configuracaoServices);

                                                        // Returning from inside the nested usings still
                                                        // disposes every service and the connection.
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }                            
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Send-only variant: it uses the same connectivity check, builds just the three services
        /// EnviarDados needs, and never calls ReceberDados.
        /// </summary>
        public void ExecuteSincronizarSomenteEnviarCommand()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                throw new AppException("Sem conexão com a internet para realizar a sincronização.");
            }

            using (SQLiteConnection conexao = DadosDoUsuarioLogado.Conexao.GetConnection())
            {
                // SincronizacaoServices is built from its own GetConnection() call rather than
                // from conexao, which the other services share.
                using (SincronizacaoServices sincronizacaoServices = new SincronizacaoServices(DadosDoUsuarioLogado.Conexao.GetConnection()))
                {
                    using (var httpClient = new ComunicacaoApi(DadosDoUsuarioLogado.Token).GetHttpClient())
                    {
                        using (AgendamentoServices agendamentoServices = new AgendamentoServices(conexao))
                        {
                            using (VisitaServices visitaServices = new VisitaServices(conexao))
                            {
                                using (PrescritorServices prescritorServices = new PrescritorServices(conexao))
                                {
                                    sincronizacaoServices.EnviarDados(
                                         DadosDoUsuarioLogado.UsuarioDto,
                                         DadosDoUsuarioLogado.Token,
                                         visitaServices,
                                         prescritorServices,
                                         agendamentoServices);

                                    return;
                                }
                                   
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SetProperty raises PropertyChanged only when the value actually differs.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }
        bool isBusy;

        /// <summary>
        /// Unlike IsBusy, this setter notifies on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public bool NotLoading
        {
            get { return notLoading; }
            set
            {
                this.notLoading = value;
                this.OnPropertyChanged(nameof(NotLoading));
            }
        }


        /// <summary>
        /// Both flags are set so that views bound to either one update.
        /// </summary>
        public void Loading()
        {
            IsBusy = true;
            NotLoading = false;
        }

        public void UnLoading()
        {
            // The chained assignment runs right to left: NotLoading becomes false (and notifies),
            // then IsBusy becomes false. For example, after Loading() (IsBusy true, NotLoading
            // false), this line notifies NotLoading=false again and clears IsBusy, and the next
            // line sets NotLoading true. NotLoading therefore raises two notifications per call.
            IsBusy = NotLoading = false;
            NotLoading = true;

        }

        /// <summary>
        /// Plain auto-property: changing it raises no PropertyChanged, so bindings do not refresh
        /// from it.
        /// </summary>
        public int TotalDeItens { get; set; }

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        /// <summary>
        /// When the default equality comparer finds the values equal, it changes nothing and
        /// returns false. Otherwise it stores the value, runs onChanged, raises the notification
        /// and returns true. Example: setting Title from "A" to "A" returns false and raises no
        /// event. CallerMemberName fills propertyName with the calling setter's property name.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName]string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;

            // onChanged runs after the field is updated but before subscribers are notified.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot make the invoke hit null.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}

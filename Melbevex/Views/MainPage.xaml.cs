/*
 * Root master-detail page that keeps one navigation page per menu entry and swaps the detail area
 * when an entry is chosen. The constructor asks for permissions through a disposable service and
 * registers the detail built from the XAML as the Agendamento page. Navigation builds a page the
 * first time its entry is chosen and reuses it afterwards, so each list keeps its state between
 * visits. Sair calls the platform exit service and leaves the detail unchanged.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using Melbevex.CrossCutting;
using Melbevex.Util;
using System.Threading.Tasks;
using Melbevex.Services;
using Melbevex.Models;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : MasterDetailPage
    {
        /// <summary>
        /// Keyed by the integer value of MenuItemType.
        /// </summary>
        System.Collections.Generic.Dictionary<int,NavigationPage> MenuPages =
            new System.Collections.Generic.Dictionary<int, NavigationPage>();

        public MainPage()
        {
            InitializeComponent();
            
            this.MasterBehavior = MasterBehavior.SplitOnPortrait;

            using (LiberacaoViewServices liberacaoViewServices = new LiberacaoViewServices())
            {
                liberacaoViewServices.SolicitarPermissao();
            }

            // Without this entry, the first Agendamento selection would build a second list page
            // instead of reusing the one shown at startup.
            MenuPages.Add((int)MenuItemType.Agendamento, (NavigationPage)Detail);
        }

        public async Task NavigateFromMenu(int id)
        {
            if (!MenuPages.ContainsKey(id))
            {
                switch (id)
                {
                    case (int)MenuItemType.Agendamento:
                        MenuPages.Add(id, new NavigationPage(new ListagemDeAgendamentosPage()));
                        break;
                    case (int)MenuItemType.Prescritor:
                        MenuPages.Add(id, new NavigationPage(new ListagemDePrescritoresPage()));
                        break;
                    case (int)MenuItemType.Visita:
                        MenuPages.Add(id, new NavigationPage(new ListagemDeVisitaPage()));
                        break;
                    case (int)MenuItemType.Literaturas:
                        MenuPages.Add(id, new NavigationPage(new CategoriaLiteraturaPage()));
                        break;
                    case (int)MenuItemType.Sair:
                        // The null-conditional call does nothing if no implementation is
                        // registered; Sair never gets a cache entry.
                        DependencyService.Get<IGerenciarApp>()?.Sair();
                        break;                        
                        
                }
            }

            if(id != (int)MenuItemType.Sair)
            {                
                // Ids handled neither by the switch nor by the constructor have no entry, and this
                // indexer throws KeyNotFoundException for them.
                var newPage = MenuPages[id];

                // Choosing the page already shown changes nothing and leaves the menu open.
                if (newPage != null && Detail != newPage)
                {
                    Detail = newPage;

                    // On Android the menu is closed only after a short pause once the detail has
                    // been swapped.
                    if (Device.RuntimePlatform == Device.Android)
                        await Task.Delay(100);

                    IsPresented = false;
                }
            }
        }
    }

}

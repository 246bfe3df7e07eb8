/*
 * Lists the five menu entries and passes each selection to the root page's navigation as the
 * integer value of the entry's MenuItemType.
 */
using Melbevex.Models;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbevex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        /// <summary>
        /// Resolved on every use; it is null whenever the application's main page is not a
        /// MainPage.
        /// </summary>
        MainPage RootPage => Application.Current.MainPage as MainPage;

        public MenuPage()
        {
            InitializeComponent();

            ListViewMenu.ItemsSource = new List<HomeMenuItem>
            {
                new HomeMenuItem { Id = MenuItemType.Agendamento, Title = "Agendamentos" },
                new HomeMenuItem { Id = MenuItemType.Prescritor, Title = "Prescritores" },
                new HomeMenuItem { Id = MenuItemType.Visita, Title = "Visitas" },
                new HomeMenuItem { Id = MenuItemType.Literaturas, Title = "Literaturas" },
                new HomeMenuItem { Id = MenuItemType.Sair, Title = "Sair" }
            };

            ListViewMenu.ItemSelected += async (sender, e) =>
            {
                // A list view reports a null item when its selection is cleared, and that case is
                // ignored here.
                if (e.SelectedItem == null)
                    return;

                await RootPage.NavigateFromMenu((int)((HomeMenuItem)e.SelectedItem).Id);
            };
        }
    }
}

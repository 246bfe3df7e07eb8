/*
 * Toggles a floating action button between two states by swapping which of two buttons declared in
 * the XAML is visible, and enlarges the relFab container when it expands.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbevex.ViewModels;

namespace Melbevex.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FloatActionButton : RelativeLayout
    {
        #region Construtores

        public FloatActionButton()
        {
            InitializeComponent();
            // Each instance creates its own view model, so the XAML bindings resolve against that
            // instance.
            BindingContext = new FiltroAgendamentoViewModel();
        }
        #endregion

        #region Metodos Eventos
        void BotaoDeAcaoClicked(object sender, EventArgs e)
        {
            BotaoDeAcao.IsVisible = false;
            BotaoDeAcaoVoltar.IsVisible = true;
            relFab.HorizontalOptions = new LayoutOptions(LayoutAlignment.Start, true);
            relFab.HeightRequest = 150;
            relFab.WidthRequest = 150;
        }
        void BotaoDeAcaoVoltarClicked(object sender, EventArgs e)
        {
            // Only visibility is swapped back here; relFab keeps the start alignment and 150 by
            // 150 size set on expand.
            BotaoDeAcao.IsVisible = true;
            BotaoDeAcaoVoltar.IsVisible = false;
        }

        #endregion
    }
}

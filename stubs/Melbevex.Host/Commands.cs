// Stand-in for the phone (the Android head can't be built here): the user's commands, one a line,
// run on the main loop as touches and typing would; each returns the screen once the app is idle.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Melbevex.Host
{
    public sealed partial class Phone
    {
        public const string Help = "comandos: digitar <campo> <texto> | confirmar [campo] | tocar <texto|nome> | alternar <chave> | "
            + "escolher <escolha> <item> | data <campo> <dd/MM/yyyy> | linha [lista] <n|texto> | atualizar [lista] | rolar [lista] | "
            + "menu [entrada] | voltar | responder [botão] | esperar [segundos] | tela | sair";

        /// <summary>Commands that work while an alert covers the page.</summary>
        static readonly string[] OverDialogs = { "", "tela", "esperar", "sair", "voltar", "responder", "ajuda" };

        /// <summary>Runs one command (see <see cref="Help"/>), waits until the app is idle and returns
        /// the screen, after a line starting with "!" when the command could not be done.</summary>
        public string Run(string command)
        {
            if (Exited)
                return "[app encerrado]\n";
            var words = command.Trim().Split(new[] { ' ' }, 2);
            string verb = words[0].ToLowerInvariant(), rest = words.Length > 1 ? words[1].Trim() : "";
            if (verb == "esperar" && double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
                for (var until = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < until;)   // lets phone time pass
                    Loop.Pump(TimeSpan.FromMilliseconds(20));
            string message;
            try { message = Loop.Run(() => Execute(verb, rest)); }
            catch (Exception e)
            {
                lock (gate) Errors.Add(e);
                message = $"[erro] {e.GetType().Name}: {e.Message}";
            }
            WaitIdle();
            return (message == null ? "" : message + "\n") + (Exited ? "[app encerrado]\n" : ScreenText());
        }

        /// <summary>What the current page shows, and any open dialog.</summary>
        public string ScreenText() => Loop.Run(() => Screen.Render(MainPage, Dialogs.Select(Describe)));

        string Execute(string verb, string rest)
        {
            var items = Screen.Items(MainPage);
            if (Dialogs.Count > 0 && !OverDialogs.Contains(verb))
                return "! há um alerta aberto: responder <botão> ou voltar";
            var md = Screen.VisibleChain(MainPage).OfType<MasterDetailPage>().FirstOrDefault();
            switch (verb)
            {
                case "": case "tela": case "esperar": return null;
                case "ajuda": return Help;
                case "sair": Exit(); return null;
                case "digitar":
                    var (field, text) = Split<InputView>(items, rest);
                    if (field == null) return $"! campo não encontrado: {rest}";
                    field.Text = text;
                    return null;
                case "confirmar":   // the keyboard's enter / search key
                    var input = rest.Length > 0 ? Screen.Find<InputView>(items, rest) : items.Select(i => i.Element).OfType<InputView>().FirstOrDefault();
                    if (input is Entry entry) entry.SendCompleted();
                    else if (input is SearchBar search) search.OnSearchButtonPressed();
                    else return $"! campo não encontrado: {rest}";
                    return null;
                case "tocar":
                    switch (Screen.Find<Element>(items, rest, i => i.Element is Button || i.Element is ToolbarItem || Screen.Tappable(i.Element)))
                    {
                        case null: return $"! nada para tocar: {rest}";
                        case Button b when !b.IsEnabled: return $"! botão desativado: {rest}";
                        case Button b: b.SendClicked(); break;
                        case ToolbarItem t: ((IMenuItemController)t).Activate(); break;
                        // Every TapGestureRecognizer on the view fires, whatever number of taps it
                        // requires, while a single touch on the phone fires only the recognizers
                        // set for one tap.
                        case View v: foreach (var tap in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) tap.SendTapped(v); break;
                    }
                    return null;
                case "alternar":
                    var toggle = Screen.Find<View>(items, rest, i => i.Element is Switch || i.Element is CheckBox);
                    if (toggle is Switch sw) sw.IsToggled = !sw.IsToggled;
                    else if (toggle is CheckBox cb) cb.IsChecked = !cb.IsChecked;
                    else return $"! chave não encontrada: {rest}";
                    return null;
                case "escolher":
                    var (picker, choice) = Split<Picker>(items, rest);
                    if (picker == null) return $"! escolha não encontrada: {rest}";
                    int index = IndexOf(picker.Items.ToList(), choice);
                    if (index < 0) return $"! item não encontrado: {choice} (itens: {string.Join(", ", picker.Items)})";
                    picker.SelectedIndex = index;
                    return null;
                case "data":
                    int last = rest.LastIndexOf(' ');
                    var datePicker = Screen.Find<DatePicker>(items, last < 0 ? "1" : rest.Substring(0, last));
                    if (datePicker == null) return $"! data não encontrada: {rest}";
                    if (!DateTime.TryParseExact(rest.Substring(last + 1), "dd/MM/yyyy", null, DateTimeStyles.None, out var date))
                        return $"! data inválida (dd/MM/yyyy): {rest.Substring(last + 1)}";
                    datePicker.Date = date;
                    return null;
                case "linha": return TapRow(items, rest);
                case "atualizar":   // pull to refresh, as the platform's list does it
                    var refreshed = FindList(items, rest);
                    if (refreshed == null || !refreshed.IsPullToRefreshEnabled) return "! não há lista que atualize ao puxar";
                    refreshed.SendRefreshing();
                    return null;
                // Rolar sends CellAppearing only for the last row and no row ever disappears,
                // whereas a list scrolled on the phone reports each row as it comes into view.
                case "rolar":   // scroll to the end: the last row appears
                    var scrolled = FindList(items, rest);
                    if (scrolled == null) return "! não há lista nesta tela";
                    var cells = scrolled.TemplatedItems;
                    if (cells.Count > 0) scrolled.SendCellAppearing(cells[cells.Count - 1]);
                    return null;
                case "menu":
                    if (md == null) return "! não há menu nesta tela";
                    md.IsPresented = true;
                    return rest.Length == 0 ? null : TapRow(Screen.Items(MainPage), rest);
                // Back over an action sheet answers it with its Cancel text, and back over an
                // alert answers it with false, as the phone's back key dismisses a dialog. When
                // nothing takes the back press, a phone would send the app to the background; here
                // the command only reports that, and the app keeps running.
                case "voltar":
                    var open = Dialogs.LastOrDefault();
                    if (open != null) Answer(open, (open as ActionSheetArguments)?.Cancel);
                    else if (md != null && md.IsPresented) md.IsPresented = false;
                    else if (!MainPage.SendBackButtonPressed()) return "[voltar] nada a voltar: o app iria para segundo plano";
                    return null;
                case "responder":
                    var top = Dialogs.LastOrDefault();
                    if (top == null) return "! nenhum alerta aberto";
                    var buttons = Buttons(top);
                    int pressed = rest.Length == 0 && buttons.Count == 1 ? 0 : IndexOf(buttons, rest);
                    if (pressed < 0) return $"! botão não encontrado: {rest} (botões: {string.Join(", ", buttons)})";
                    Answer(top, buttons[pressed]);
                    return null;
                default: return $"! comando desconhecido: {verb} (ajuda lista os comandos)";
            }
        }

        static List<string> Buttons(object dialog) =>
            (dialog is AlertArguments a ? new[] { a.Accept, a.Cancel }
            : dialog is ActionSheetArguments s ? s.Buttons.Concat(new[] { s.Destruction, s.Cancel }) : new string[0]).Where(b => b != null).ToList();

        static string Describe(object dialog) => dialog is AlertArguments a
            ? $"┌ alerta: {a.Title}\n│ {a.Message?.Replace("\n", "\n│ ")}\n└ {string.Join(" ", Buttons(a).Select(b => $"[{b}]"))}"
            : $"┌ opções: {((ActionSheetArguments)dialog).Title}\n└ {string.Join(" ", Buttons(dialog).Select(b => $"[{b}]"))}";

        /// <summary>Presses a button of a dialog: an alert's accept gives true, anything else false; a sheet gets the text.</summary>
        void Answer(object dialog, string button)
        {
            lock (gate) dialogs.Remove(dialog);
            if (dialog is AlertArguments a) a.SetResult(button != null && button == a.Accept);
            else ((ActionSheetArguments)dialog).SetResult(button);
        }

        /// <summary>Splits "key text", the key maybe in quotes or of several words: the longest leading words naming a T.</summary>
        static (T, string) Split<T>(List<ScreenItem> items, string rest) where T : class
        {
            int close = rest.StartsWith("\"") ? rest.IndexOf('"', 1) : -1;
            if (close > 0)
                return (Screen.Find<T>(items, rest.Substring(1, close - 1)), rest.Substring(close + 1).TrimStart());
            var words = rest.Split(' ');
            for (int n = words.Length; n >= 1; n--)
                if (Screen.Find<T>(items, string.Join(" ", words.Take(n))) is T found)
                    return (found, string.Join(" ", words.Skip(n)));
            return (null, null);
        }

        /// <summary>The option equal to <paramref name="wanted"/> (any case), else the n-th (1-based), else the first containing it.</summary>
        static int IndexOf(List<string> options, string wanted)
        {
            wanted = (wanted ?? "").Trim();
            int index = options.FindIndex(o => string.Equals(o?.Trim(), wanted, StringComparison.OrdinalIgnoreCase));
            if (index < 0 && int.TryParse(wanted, out int n) && n >= 1 && n <= options.Count) index = n - 1;
            if (index < 0 && wanted.Length > 0) index = options.FindIndex(o => o != null && o.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0);
            return index;
        }

        static ListView FindList(List<ScreenItem> items, string key) =>
            key.Length > 0 ? Screen.Find<ListView>(items, key) : items.Select(i => i.Element).OfType<ListView>().FirstOrDefault();

        /// <summary>Taps a row as a finger does (selects it, raises ItemTapped): "n", "text", or "list n".</summary>
        static string TapRow(List<ScreenItem> items, string rest)
        {
            int space = rest.LastIndexOf(' ');
            var named = space > 0 ? Screen.Find<ListView>(items, rest.Substring(0, space)) : null;
            string row = named == null ? rest : rest.Substring(space + 1);
            foreach (var list in named != null ? new List<ListView> { named } : items.Select(i => i.Element).OfType<ListView>().ToList())
            {
                var cells = list.TemplatedItems;
                int index = IndexOf(Enumerable.Range(0, cells.Count).Select(i => Screen.RowText(cells[i])).ToList(), row);
                if (index < 0) continue;
                list.NotifyRowTapped(index, cells[index]);
                return null;
            }
            return $"! linha não encontrada: {rest}";
        }
    }
}

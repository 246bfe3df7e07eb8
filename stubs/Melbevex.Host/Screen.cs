// Stand-in for the phone (the Android head can't be built here): the text screen. It lists what the
// page on screen shows, in visual-tree order, and finds the element a command names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Melbevex.Host
{
    /// <summary>One thing on screen: the element, how it prints, and the words that name it.</summary>
    public sealed class ScreenItem
    {
        public Element Element;
        public string Line;
        public List<string> Keys = new List<string>();
    }

    public static class Screen
    {
        /// <summary>The page the user sees: the open menu, or the detail's and navigation's current page.</summary>
        public static Page VisiblePage(Page root) => VisibleChain(root).LastOrDefault();

        /// <summary>The pages from the root to the one on screen (their toolbar items show together).</summary>
        public static List<Page> VisibleChain(Page root)
        {
            var chain = new List<Page>();
            for (Page p = root; p != null;)
            {
                chain.Add(p);
                p = p is MasterDetailPage md ? (md.IsPresented ? md.Master : md.Detail)
                  : (p as NavigationPage)?.CurrentPage;
            }
            return chain;
        }

        /// <summary>Whether a page is on the visible path from Application.MainPage.</summary>
        public static bool IsOnScreen(Element page)
        {
            for (Element e = page; e != null; e = e.Parent)
            {
                switch (e.Parent)
                {
                    case Application app: return app.MainPage == e;
                    case NavigationPage nav when nav.CurrentPage != e: return false;
                    case MasterDetailPage md when md.Detail != e && md.Master != e: return false;
                }
            }
            return false;
        }

        /// <summary>Everything the page shows, in order (toolbar first).</summary>
        public static List<ScreenItem> Items(Page root)
        {
            var items = new List<ScreenItem>();
            foreach (var page in VisibleChain(root))
                foreach (var tool in page.ToolbarItems)
                {
                    string icon = (tool.IconImageSource as FileImageSource)?.File;
                    Add(items, tool, $"[barra: {First(tool.Text, tool.StyleId, icon)}]", tool.Text, tool.StyleId, icon);
                }
            string lastLabel = null;
            Walk(VisiblePage(root), items, ref lastLabel);
            return items;
        }

        static void Walk(Element element, List<ScreenItem> items, ref string lastLabel)
        {
            if (element is VisualElement ve && !ve.IsVisible)
                return;
            string name = element.StyleId;
            bool tappable = Tappable(element);
            switch (element)
            {
                case Label label:
                    string text = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        Add(items, label, tappable ? $"[toque: {text}]" : text, text, name);
                        lastLabel = text.Trim().TrimEnd(':').Trim();
                    }
                    return;
                case InputView input:   // Entry, Editor, SearchBar
                    Add(items, input, $"[campo {First(name, input.Placeholder, lastLabel)}: {Shown(input.Text, (input as Entry)?.IsPassword == true, input.Placeholder)}]", name, input.Placeholder, lastLabel);
                    return;
                case Switch _: case CheckBox _:
                    bool on = (element as Switch)?.IsToggled ?? ((CheckBox)element).IsChecked;
                    Add(items, element, $"[chave {First(name, lastLabel)}: {(on ? "ligada" : "desligada")}]", name, lastLabel);
                    return;
                case Picker picker:
                    string chosen = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : $"({picker.Title ?? "nenhum"})";
                    Add(items, picker, $"[escolha {First(name, picker.Title, lastLabel)}: {chosen} ({picker.Items.Count} itens)]", name, picker.Title, lastLabel);
                    return;
                case DatePicker date:
                    // The date always prints here as dd/MM/yyyy, because this stub ignores the
                    // picker's Format property; Xamarin.Forms' DatePicker shows its Date in the
                    // pattern that Format holds, "d" by default.
                    Add(items, date, $"[data {First(name, lastLabel)}: {date.Date:dd/MM/yyyy}]", name, lastLabel);
                    return;
                case Button button:
                    string image = (button.ImageSource as FileImageSource)?.File;
                    Add(items, button, $"[botão {First(button.Text, name, image)}]{(button.IsEnabled ? "" : " (desativado)")}", button.Text, name, image);
                    return;
                case ActivityIndicator spinner:
                    if (spinner.IsRunning)
                        Add(items, spinner, "(carregando...)", name);
                    return;
                case ListView list:
                    WalkList(list, items, name);
                    return;
            }
            if (tappable)
            {
                var labels = element.Descendants().OfType<Label>().Select(l => l.Text).Where(t => !string.IsNullOrWhiteSpace(t)).ToList();
                Add(items, element, $"[toque: {First(name, labels.FirstOrDefault(), (element as Image)?.Source?.ToString())}]", new[] { name }.Concat(labels).ToArray());
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child, items, ref lastLabel);
        }

        public static bool Tappable(Element element) => element is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static void WalkList(ListView list, List<ScreenItem> items, string name)
        {
            string lastLabel = null;
            if (list.HeaderElement != null)
                Walk(list.HeaderElement, items, ref lastLabel);
            var cells = list.TemplatedItems;
            Add(items, list, $"lista {First(name, "")} ({cells.Count} itens){(list.IsRefreshing ? " (atualizando...)" : "")}", name);
            for (int i = 0; i < cells.Count; i++)
            {
                string row = RowText(cells[i]);
                Add(items, cells[i], $"  {i + 1}. {row}", row, (i + 1).ToString());
            }
            if (list.FooterElement != null)
                Walk(list.FooterElement, items, ref lastLabel);
        }

        /// <summary>A row as its cell shows it: the cell's labels joined with " | ".</summary>
        public static string RowText(Cell cell)
        {
            switch (cell)
            {
                case TextCell text: return string.Join(" | ", new[] { text.Text, text.Detail }.Where(t => !string.IsNullOrWhiteSpace(t)));
                case ViewCell view when view.View != null:
                    var parts = new List<ScreenItem>();
                    string last = null;
                    Walk(view.View, parts, ref last);
                    return string.Join(" | ", parts.Select(p => p.Line));
                default: return cell?.BindingContext?.ToString() ?? "";
            }
        }

        public static string Render(Page root, IEnumerable<string> dialogs)
        {
            var sb = new StringBuilder();
            var page = VisiblePage(root);
            var chain = VisibleChain(root);
            var nav = chain.OfType<NavigationPage>().LastOrDefault();
            var md = chain.OfType<MasterDetailPage>().FirstOrDefault();
            string extras = (nav != null && nav.Navigation.NavigationStack.Count > 1 ? "  (← voltar)" : "")
                + (md != null && !md.IsPresented ? "  (☰ menu)" : "");
            sb.AppendLine($"──── {First(page?.Title, page?.GetType().Name)} ────{extras}");
            if (page != null)
                foreach (var item in Items(root))
                    sb.AppendLine(item.Line);
            foreach (var dialog in dialogs)
                sb.AppendLine(dialog);
            return sb.ToString();
        }

        static ScreenItem Add(List<ScreenItem> items, Element element, string line, params string[] keys)
        {
            var item = new ScreenItem { Element = element, Line = line };
            item.Keys.AddRange(keys.Where(k => !string.IsNullOrWhiteSpace(k)).Select(k => k.Trim()));
            items.Add(item);
            return item;
        }

        static string First(params string[] values) => values.FirstOrDefault(v => !string.IsNullOrWhiteSpace(v)) ?? "";

        static string Shown(string text, bool password, string placeholder) =>
            string.IsNullOrEmpty(text) ? $"({(string.IsNullOrEmpty(placeholder) ? "vazio" : placeholder)})" : password ? new string('•', text.Length) : text;

        /// <summary>The element of type T named by x:Name, visible text, nearby label, or 1-based index.</summary>
        public static T Find<T>(IEnumerable<ScreenItem> items, string key, Func<ScreenItem, bool> filter = null) where T : class
        {
            var candidates = items.Where(i => i.Element is T && (filter == null || filter(i))).ToList();
            key = key.Trim();
            var match = candidates.FirstOrDefault(i => i.Keys.Any(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase)))
                ?? candidates.FirstOrDefault(i => i.Keys.Any(k => k.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0));
            if (match == null && int.TryParse(key, out int n) && n >= 1 && n <= candidates.Count)
                match = candidates[n - 1];
            return match?.Element as T;
        }
    }
}

// Stands in for the window / device screen: prints the current page as text and takes the user's typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using LannoTix.Views.Utils;
using Refractored.XamForms.PullToRefresh;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace LannoTix.Host
{
    /// <summary>
    /// The text screen over whatever Application runs on <see cref="HostPlatform"/>. A start that has more to show or
    /// more commands (devices, broadcasts...) overrides <see cref="Render"/> and <see cref="Execute"/>.
    /// </summary>
    public class Screen
    {
        protected virtual string Help => "commands: tap <name|text|type> [n] | pull | type <name|text> <text> | toggle <name|text> | pick <name|text> <item|n>"
            + " | row <n> [list] | tapat <n> <x> <y> (the n-th located-tap surface) | answer <button|n|text> | back | quit | (empty line: show again)";

        private readonly TextReader _input;
        private readonly TextWriter _output;

        public Screen(TextReader input, TextWriter output)
        {
            _input = input;
            _output = output;
        }

        /// <summary>Shows the page, reads a command, runs it, until quit or the end of the input.</summary>
        public void Run()
        {
            _output.WriteLine(Help);
            while (!HostPlatform.QuitRequested)
            {
                HostPlatform.Idle();
                _output.Write(HostPlatform.Run(() => Task.FromResult(Render())));
                _output.Write("> ");
                var line = _input.ReadLine();
                if (line == null || line.Trim() == "quit")
                {
                    return;
                }
                var match = Regex.Match(line.Trim(), @"^(\S*)\s*(.*)$");
                var (verb, rest) = (match.Groups[1].Value, match.Groups[2].Value);
                try
                {
                    if (verb != "" && !HostPlatform.Run(() => Task.FromResult(Execute(verb, rest))))
                    {
                        _output.WriteLine(Help);
                    }
                }
                catch (Exception e)
                {
                    _output.WriteLine("!! " + e.Message);
                }
            }
        }

        /// <summary>Runs one command on the UI thread; false for an unknown verb.</summary>
        protected virtual bool Execute(string verb, string rest)
        {
            var (target, value) = Split(rest);
            switch (verb)
            {
                case "tap":
                case "click":
                    var nth = Regex.Match(rest, @"^(.+?)\s+(\d+)$");
                    Tap(nth.Success ? Find(nth.Groups[1].Value.Trim('"'), int.Parse(nth.Groups[2].Value)) : Find(rest.Trim('"')));
                    return true;
                case "pull":
                    var pulled = Visible(HostPlatform.CurrentPage).First(e => e is PullToRefreshLayout || e is ListView { IsPullToRefreshEnabled: true });
                    if (pulled is ListView pulledList)
                    {
                        pulledList.BeginRefresh();
                    }
                    else
                    {
                        ((PullToRefreshLayout)pulled).SendRefreshing();
                    }
                    return true;
                case "type":
                    var field = Find(target);
                    Focus(field, true);
                    if (field is DatePicker datePicker)
                    {
                        datePicker.Date = DateTime.Parse(value, CultureInfo.InvariantCulture);
                    }
                    else if (field is TimePicker timePicker)
                    {
                        timePicker.Time = TimeSpan.Parse(value, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // The whole text is set in one step, so TextChanged fires once rather than
                        // once per typed character. Completed is then sent after every type
                        // command, while a device sends it only when the user confirms the field.
                        field.GetType().GetProperty("Text").SetValue(field, value);
                    }
                    (field as IEntryController)?.SendCompleted();
                    (field as Editor)?.SendCompleted();
                    Focus(field, false);
                    return true;
                case "toggle":
                    var toggle = Find(rest.Trim('"'));
                    while (ToggleOf(toggle) == null)
                    {
                        toggle = toggle.Parent;
                    }
                    var property = ToggleOf(toggle);
                    if (toggle is View touched && touched.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                    {
                        // A check box that takes a touch raises Toggled only for the user's touch.
                        Tap(touched);
                        return true;
                    }
                    // The property is flipped directly and nothing checks IsEnabled on this path,
                    // unlike a device, where a disabled switch or check box ignores the touch.
                    property.SetValue(toggle, !(bool)property.GetValue(toggle));
                    return true;
                case "pick":
                    var picker = Find(target) as Picker ?? Visible(HostPlatform.CurrentPage).OfType<Picker>().First(p => Same(p.Title, target));
                    var item = picker.Items.FirstOrDefault(s => Same(s, value));
                    picker.SelectedIndex = item != null ? picker.Items.IndexOf(item) : int.Parse(value) - 1;
                    return true;
                case "row":
                    var list = value == "" ? Visible(HostPlatform.CurrentPage).OfType<ListView>().First() : (ListView)Find(value);
                    var cell = Rows(list).Where(r => r.Index >= 0).ElementAt(int.Parse(target)).Cell;
                    Tap(cell);
                    return true;
                case "tapat":
                    var at = value.Split(' ').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                    var surface = Visible(HostPlatform.CurrentPage).OfType<View>().Where(v => LocatedTap(v) != null).ElementAt(int.Parse(target) - 1);
                    LocatedTap(surface).SendTapped(at[0], at[1]);
                    return true;
                case "answer":
                    var dialog = HostPlatform.Dialog;
                    HostPlatform.Answer(int.TryParse(rest, out var n) && dialog != null && n >= 1 && n <= dialog.Buttons.Count ? dialog.Buttons[n - 1] : rest.Trim('"'));
                    return true;
                case "back":
                    if (!HostPlatform.Back())
                    {
                        _output.WriteLine("(back: nothing to go back to)");
                    }
                    return true;
            }
            return false;
        }

        /// <summary>The current page as text (runs on the UI thread).</summary>
        public virtual string Render()
        {
            var page = HostPlatform.CurrentPage;
            var text = new StringBuilder();
            if (page == null)
            {
                return "(no page)\n";
            }
            text.AppendLine($"==== {page.Title} ({page.GetType().Name}{(HostPlatform.TopPage != Application.Current.MainPage ? ", modal" : "")}) ====");
            if (page.ToolbarItems.Count > 0)
            {
                text.AppendLine("toolbar: " + string.Join(" ", page.ToolbarItems.Select(t => $"[{t.Text}]")));
            }
            Print(text, page, 0, page.Title);
            var dialog = HostPlatform.Dialog;
            if (dialog != null)
            {
                text.AppendLine($"**** {dialog.Title} ****  {dialog.Message}");
                text.AppendLine("     " + string.Join("  ", dialog.Buttons.Select((b, n) => $"{n + 1}) {b}")) + "   (answer <button|n|text>)");
            }
            return text.ToString();
        }

        private static void Print(StringBuilder text, Element element, int depth, string parentText)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            var line = Describe(element, parentText);
            if (line != null)
            {
                text.Append(' ', 2 * depth + 2).AppendLine(line);
                depth++;
            }
            if (element is ListView list)
            {
                var row = 0;
                foreach (var (group, index, cell) in Rows(list))
                {
                    // The rows shown come into view once, as a list raises it when they scroll in.
                    if (Appeared.TryAdd(cell, null))
                    {
                        list.SendCellAppearing(cell);
                    }
                    var texts = Visible(cell).Select(TextOf).Where(t => !string.IsNullOrEmpty(t));
                    text.Append(' ', 2 * depth + 2).AppendLine((index < 0 ? "-- " : $"{row++}: ") + string.Join(" | ", texts));
                }
                if (list.FooterElement != null)
                {
                    Print(text, list.FooterElement, depth, parentText);
                }
                return;
            }
            if (!(element is Label))
            {
                foreach (var child in Children(element))
                {
                    Print(text, child, depth, TextOf(element) ?? parentText);
                }
            }
        }

        private static string Describe(Element element, string parentText)
        {
            var text = TextOf(element);
            var state = element switch
            {
                Entry e when e.IsPassword && !string.IsNullOrEmpty(e.Text) => "\"*****\"",
                Entry e => string.IsNullOrEmpty(e.Text) ? $"({e.Placeholder})" : $"\"{e.Text}\"",
                Editor e => string.IsNullOrEmpty(e.Text) ? $"({e.Placeholder})" : $"\"{e.Text}\"",
                Picker p => $"{p.Title}: {(p.SelectedIndex >= 0 ? p.Items[p.SelectedIndex] : "-")}  [{string.Join(" | ", p.Items)}]",
                DatePicker d => d.Date.ToString("yyyy-MM-dd"),
                TimePicker t => t.Time.ToString(@"hh\:mm"),
                ProgressBar p => p.Progress.ToString("P0"),
                ActivityIndicator a => a.IsRunning ? "(busy)" : null,
                WebView w => (w.Source as UrlWebViewSource)?.Url,
                ListView _ => "",
                _ => text == null || text == parentText ? null : $"\"{text}\"",
            };
            var toggle = ToggleOf(element);
            if (toggle != null)
            {
                state = ((bool)toggle.GetValue(element) ? "[x] " : "[ ] ") + state;
            }
            var tap = element is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any() || element is Button;
            if (element is View located && LocatedTap(located) != null)
            {
                state += " (tapat)";
            }
            if (state == null && string.IsNullOrEmpty(element.StyleId) && !tap)
            {
                return null;
            }
            return element.GetType().Name + (string.IsNullOrEmpty(element.StyleId) ? "" : " #" + element.StyleId) + " " + state
                + (tap ? " (tap)" : "") + (element is VisualElement ve && !ve.IsEnabled ? " (disabled)" : "");
        }

        /// <summary>
        /// A cell is marked the first time it is printed, so SendCellAppearing fires once per cell
        /// and for every row of the list at the first render. A device raises it only for the rows
        /// that fit on the screen, and again as they scroll back in.
        /// </summary>
        private static readonly ConditionalWeakTable<Cell, object> Appeared = new ConditionalWeakTable<Cell, object>();

        private static LocatedTappedGestureRecognizer LocatedTap(View view) => view.GestureRecognizers.OfType<LocatedTappedGestureRecognizer>().FirstOrDefault();

        private static System.Reflection.PropertyInfo ToggleOf(Element element)
        {
            var property = element.GetType().GetProperty("IsChecked") ?? element.GetType().GetProperty("IsToggled");
            return property?.PropertyType == typeof(bool) ? property : null;
        }

        private static string TextOf(Element element) => element is Label label
            ? label.Text ?? label.FormattedText?.ToString()
            : element.GetType().GetProperty("Text")?.GetValue(element) as string;

        private static IEnumerable<Element> Children(Element element) => element is ListView list
            ? Rows(list).Select(r => (Element)r.Cell).Concat(new[] { list.FooterElement }.Where(f => f != null))
            : ((IElementController)element).LogicalChildren;

        /// <summary>The list's rows as a renderer shows them (group headers have index -1).</summary>
        private static IEnumerable<(int Group, int Index, Cell Cell)> Rows(ListView list)
        {
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (!list.IsGroupingEnabled)
            {
                return Enumerable.Range(0, items.Count).Select(i => (-1, i, items[i]));
            }
            return Enumerable.Range(0, items.Count).SelectMany(g => new[] { (g, -1, items[g]) }
                .Concat(Enumerable.Range(0, items.GetGroup(g).Count).Select(i => (g, i, items.GetGroup(g)[i]))));
        }

        private static IEnumerable<Element> All(Element root) => new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(All));

        /// <summary>The visible elements under <paramref name="root"/>, ListView rows included.</summary>
        private static IEnumerable<Element> Visible(Element root) => root is VisualElement v && !v.IsVisible
            ? Enumerable.Empty<Element>()
            : new[] { root }.Concat(Children(root).SelectMany(Visible));

        /// <summary>By x:Name, else by text (whole, then part), else by type as printed, on the current page and its toolbar; the n-th of those found.</summary>
        protected static Element Find(string name, int nth = 1)
        {
            var page = HostPlatform.CurrentPage;
            var all = page.ToolbarItems.Cast<Element>().Concat(Visible(page)).ToList();
            Func<Element, bool>[] tests =
            {
                e => e.StyleId == name,
                e => Same(TextOf(e), name) || Same((e as Entry)?.Placeholder ?? (e as Editor)?.Placeholder ?? (e as Picker)?.Title, name)
                    || e is Picker p && p.SelectedIndex >= 0 && Same(p.Items[p.SelectedIndex], name),
                e => TextOf(e)?.Contains(name, StringComparison.OrdinalIgnoreCase) == true,
                e => e.GetType().Name == name,
            };
            foreach (var test in tests)
            {
                var hits = all.Where(test).ToList();
                var hit = hits.Where(h => !hits.Any(a => a != h && Visible(a).Contains(h))).ElementAtOrDefault(nth - 1);
                if (hit != null)
                {
                    return test == tests[0] ? hit : Visible(hit).Last(test);
                }
            }
            throw new InvalidOperationException($"'{name}' is not on the screen.");
        }

        /// <summary>A touch on <paramref name="element"/>: the nearest thing around it that takes a touch, else one inside it.</summary>
        protected static void Tap(Element element)
        {
            // A touch elsewhere takes the focus off the field that has it.
            foreach (var focused in All(HostPlatform.CurrentPage).OfType<VisualElement>().Where(v => v.IsFocused && v != element))
            {
                Focus(focused, false);
            }
            var around = new List<Element>();
            for (var e = element; e != null; e = e.Parent)
            {
                around.Add(e);
            }
            foreach (var e in around.Concat(Visible(element).Skip(1)))
            {
                if (e is VisualElement visual && !visual.IsEnabled)
                {
                    // A disabled element anywhere in the searched chain stops the touch with an
                    // exception here, where on a device a touch on a disabled view just does
                    // nothing.
                    throw new InvalidOperationException($"{e.GetType().Name} is disabled.");
                }
                switch (e)
                {
                    case ToolbarItem item:
                        ((IMenuItemController)item).Activate();
                        return;
                    case Button button:
                        ((IButtonController)button).SendClicked();
                        return;
                    case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                        foreach (var gesture in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        {
                            // Every tap recognizer of the view fires, even one whose
                            // NumberOfTapsRequired is above one, which a single touch on a device
                            // would not raise.
                            gesture.SendTapped(view);
                        }
                        return;
                    case Entry _:
                    case Editor _:
                    case DatePicker _:
                    case TimePicker _:
                    case Picker _:
                        // These only take the focus here: the picker dialog or keyboard a device
                        // opens on this touch does not appear, so a value comes in through the
                        // type or pick commands.
                        Focus((VisualElement)e, true);
                        return;
                    case Cell cell when cell.Parent is ListView list:
                        var row = Rows(list).First(r => r.Cell == cell);
                        if (row.Group < 0)
                        {
                            list.NotifyRowTapped(row.Index, cell);
                        }
                        else
                        {
                            list.NotifyRowTapped(row.Group, row.Index, cell);
                        }
                        return;
                }
            }
            // When nothing takes the touch, this throws, while a device ignores such a touch.
            throw new InvalidOperationException($"{element.GetType().Name} takes no touch.");
        }

        private static void Focus(Element element, bool focused)
        {
            if (element is VisualElement visual)
            {
                ((IElementController)visual).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focused);
            }
        }

        private static (string Target, string Value) Split(string rest)
        {
            var match = Regex.Match(rest, "^(?:\"([^\"]*)\"|(\\S+))\\s*(.*)$");
            return (match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value, Regex.Replace(match.Groups[3].Value, "^\"(.*)\"$", "$1"));
        }

        private static bool Same(string a, string b) => a != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
    }
}

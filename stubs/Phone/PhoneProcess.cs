// Stand-in of the phone, inside one app process: it starts the launcher activity, and it is the
// touch screen in text. After each command it prints the page on top (modal stack first): its
// title, each named view with its type and its text or value (a web view: the page its native view
// loaded), the open dialog and the toasts. It acts only on what the screen shows: not on a view that
// is not shown, and on nothing but the dialog while one is open.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Renderers = Xamarin.Forms.Platform.Android;

namespace StandIn
{
    /// <summary>
    /// Launches MyPower.Droid inside this load context, waits up to 15 s for a first page or an
    /// end, and hands the Phone delegates keyed by name, so calls cross the context boundary
    /// without shared types. Each command is checked against any open dialog, run on the UI thread,
    /// and retried every 100 ms for up to 10 s while its view or dialog is missing or hidden. It
    /// then waits for the UI thread to go idle and returns the rendered screen, with any error
    /// first. Rendering and finding views both rely on the page's named fields and on row cells
    /// that are built and cached here.
    /// </summary>
    public static class PhoneProcess
    {
        static readonly List<string> toasts = new List<string>();
        static string ended;

        public static Dictionary<string, Delegate> Start()
        {
            Settings.Shown += text => { lock (toasts) toasts.Add(text); };
            Activities.Ended += why => ended = why;
            UiThread.Crashed += e => Activities.End("the app crashed: " + e);
            UiThread.Start();
            var context = AssemblyLoadContext.GetLoadContext(typeof(PhoneProcess).Assembly);
            Activities.Launch(context.LoadFromAssemblyName(new AssemblyName("MyPower.Droid")));
            long end = Environment.TickCount64 + 15000;
            while (ended == null && FormsPlatform.Top == null && Environment.TickCount64 < end) System.Threading.Thread.Sleep(50);
            UiThread.WaitIdle();
            return new Dictionary<string, Delegate>
            {
                ["command"] = new Func<string, string>(Command),
                ["ended"] = new Func<string>(() => ended),
                ["service"] = new Func<string, object>(name => OnMain(() =>
                    typeof(DependencyService).GetMethod(nameof(DependencyService.Get)).MakeGenericMethod(FindType(name)).Invoke(null, new object[] { DependencyFetchTarget.GlobalInstance }))),
                ["main"] = new Func<Func<object>, object>(OnMain),
                ["type"] = new Func<string, Type>(FindType),
            };
        }

        static object OnMain(Func<object> function)
        {
            object result = null;
            UiThread.Invoke(() => result = function());
            return result;
        }

        static Type FindType(string name) =>
            AssemblyLoadContext.GetLoadContext(typeof(PhoneProcess).Assembly).Assemblies.Select(a => a.GetType(name)).First(t => t != null);

        public static MethodInfo FindMethod(Type type, string name, int arguments) =>
            new[] { type }.Concat(type.GetInterfaces()).SelectMany(t => t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .First(m => (m.Name == name || m.Name.EndsWith("." + name)) && m.GetParameters().Length == arguments);

        static string Command(string line)
        {
            line = (line ?? "").Trim();
            if (line.Length == 0 || line == "screen") return Render();
            if (ended != null) return Render();
            string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = words[0], name = words.Length > 1 ? words[1] : "", rest = words.Length > 2 ? words[2] : "";
            string error = null;
            // As a user does, a step waits (up to 10 s) for the view or the dialog that it needs to come up.
            for (long until = Environment.TickCount64 + 10000; ; System.Threading.Thread.Sleep(100))
            {
                error = null;
                try
                {
                    if (FormsPlatform.Dialogs.Any() && new[] { "tap", "type", "pick", "back", "menu" }.Contains(verb))
                        throw new InvalidOperationException("an alert is open: answer it first");
                    switch (verb)
                    {
                        case "tap": UiThread.Invoke(() => Tap(Find(name, rest))); break;
                        case "type": UiThread.Invoke(() => Type(Find(name), rest)); break;
                        case "pick": UiThread.Invoke(() => Pick(Find(name), rest)); break;
                        case "back": UiThread.Invoke(Back); break;
                        case "menu": UiThread.Invoke(() => ((FlyoutPage)FormsPlatform.Top).IsPresented = true); break;
                        case "answer": UiThread.Invoke(() => Answer(line.Substring(6).Trim())); break;
                        case "set": Settings.Set(name, rest.Length > 0 ? rest : null); break;
                        case "wait": Wait(line.Substring(4).Trim()); break;
                        case "quit": Activities.End("the phone's user closed the app"); break;
                        default: error = "unknown command: " + verb; break;
                    }
                }
                catch (AggregateException e) { error = e.InnerException.Message; }
                catch (Exception e) { error = e.Message; }
                if (error == null || ended != null || Environment.TickCount64 > until
                    || !(error.StartsWith("no view named") || error.EndsWith(" is not shown") || error == "no dialog is open")) break;
            }
            if (ended == null) UiThread.WaitIdle();
            string screen = Render();
            return error == null ? screen : "! " + error + "\n" + screen;
        }

        static void Wait(string text)
        {
            long end = Environment.TickCount64 + 20000;
            while (Environment.TickCount64 < end && ended == null && !Render().Contains(text)) System.Threading.Thread.Sleep(100);
        }

        // ---- what the screen shows

        static string Render()
        {
            var text = new StringBuilder();
            lock (toasts)
            {
                foreach (var toast in toasts) text.Append("toast: ").Append(toast).Append('\n');
                toasts.Clear();
            }
            if (ended != null) return text.Append("(the app is not running: ").Append(ended).Append(")\n").ToString();
            UiThread.Invoke(() =>
            {
                Page top = FormsPlatform.Top;
                if (top == null) { text.Append("(no page)\n"); return; }
                Page page = FormsPlatform.Visible(top);
                text.Append("== ").Append(page.GetType().Name);
                if (!string.IsNullOrEmpty(page.Title)) text.Append(" \"").Append(page.Title).Append('"');
                text.Append(" ==\n");
                var names = Names(page);
                if (NavigationPage.GetTitleView(page) is View title) Write(title, names, text, "");
                Write(page, names, text, "");
                foreach (var dialog in FormsPlatform.Dialogs)
                {
                    if (dialog is AlertArguments a)
                        text.Append("[alert] ").Append(a.Title).Append(": ").Append(a.Message).Append(" [").Append(string.Join(" | ", new[] { a.Accept, a.Cancel }.Where(s => s != null))).Append("]\n");
                    else if (dialog is ActionSheetArguments s)
                        text.Append("[choose] ").Append(s.Title).Append(" [").Append(string.Join(" | ", (s.Buttons ?? Enumerable.Empty<string>()).Append(s.Destruction).Append(s.Cancel).Where(b => b != null))).Append("]\n");
                }
            });
            return text.ToString();
        }

        /// <summary>The page's named views: the fields that its XAML (or its code) names.</summary>
        static Dictionary<Element, string> Names(Page page)
        {
            var names = new Dictionary<Element, string>();
            for (Type type = page.GetType(); type != null && type != typeof(Page); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(page) is Element element && !names.ContainsKey(element))
                        names[element] = field.Name;
            return names;
        }

        static void Write(Element element, Dictionary<Element, string> names, StringBuilder text, string indent)
        {
            if (element is VisualElement v && !v.IsVisible) return;
            if (names.TryGetValue(element, out string name))
            {
                text.Append(indent).Append(name).Append(": ").Append(element.GetType().Name);
                string value = Value(element);
                if (value != null) text.Append(' ').Append(value);
                if (element is VisualElement ve && !ve.IsEnabled) text.Append(" (disabled)");
                text.Append('\n');
            }
            if (element is ListView list)
            {
                // Each row: its labels' texts, then its views by StyleId and its swipe actions.
                var rowViews = Children(list).ToList();
                for (int i = 0; i < rowViews.Count; i++)
                {
                    text.Append(indent).Append("  [").Append(i).Append(']');
                    foreach (var label in Descendants(rowViews[i]).OfType<Label>().Where(Shown)) text.Append(' ').Append(Value(label));
                    text.Append('\n');
                    Write(rowViews[i], RowNames(rowViews[i], names), text, indent + "    ");
                }
                return;
            }
            foreach (Element child in Children(element)) Write(child, names, text, indent);
        }

        static IEnumerable<Element> Descendants(Element element) => Children(element).SelectMany(c => new[] { c }.Concat(Descendants(c)));

        /// <summary>A row's views named by their StyleId, and the actions of its swipe views that can be swiped.</summary>
        static Dictionary<Element, string> RowNames(Element row, Dictionary<Element, string> names)
        {
            var result = new Dictionary<Element, string>(names);
            foreach (Element e in new[] { row }.Concat(Descendants(row)))
            {
                if (!string.IsNullOrEmpty(e.StyleId) && !result.ContainsKey(e)) result[e] = e.StyleId;
                if (e is SwipeView sv && sv.IsEnabled)
                    foreach (var item in sv.LeftItems.Concat(sv.RightItems).OfType<SwipeItem>()) result[item] = item.Text;
            }
            return result;
        }

        static IEnumerable<Element> Children(Element element)
        {
            if (element is ListView list) return Rows(list).Select(r => r is ViewCell vc && vc.View != null ? vc.View : (Element)r).ToList();
            if (element is SwipeView sv) return sv.LeftItems.Concat(sv.RightItems).OfType<Element>().Concat(((IElementController)sv).LogicalChildren).ToList();
            return ((IElementController)element).LogicalChildren.ToList();
        }

        static string Quote(string s) => s == null ? "\"\"" : "\"" + s.Replace("\n", "\\n") + "\"";

        static string Value(Element element)
        {
            switch (element)
            {
                case Label l: return Quote(l.Text);
                case Button b: return Quote(b.Text);
                case Entry e: return Quote(e.Text) + (string.IsNullOrEmpty(e.Text) && !string.IsNullOrEmpty(e.Placeholder) ? " (" + e.Placeholder + ")" : "");
                case Editor e: return Quote(e.Text);
                case Switch s: return s.IsToggled ? "on" : "off";
                case RadioButton r: return Quote(r.Content?.ToString()) + (r.IsChecked ? " checked" : "");
                case Picker p: return Quote(p.SelectedIndex >= 0 ? p.Items[p.SelectedIndex] : "") + " of [" + string.Join(" | ", p.Items) + "]";
                case DatePicker d: return d.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                case TimePicker t: return t.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture);
                case Slider s: return s.Value.ToString(CultureInfo.InvariantCulture);
                case ActivityIndicator a: return a.IsRunning ? "running" : "idle";
                case Image i: return i.Source is FileImageSource f ? Quote(f.File) : null;
                case ImageButton i: return i.Source is FileImageSource fi ? Quote(fi.File) : null;
                case WebView w: return (Renderers.Platform.GetRenderer(w) as Renderers.WebViewRenderer)?.Control?.Loaded ?? (w.Source is UrlWebViewSource u ? Quote(u.Url) : null);
                case ListView l: return "(" + Rows(l).Count + " rows)";
                default: return null;
            }
        }

        // ListView rows come from its item template, bound to each item.
        static readonly ConditionalWeakTable<ListView, Tuple<IEnumerable, List<Cell>>> rows = new ConditionalWeakTable<ListView, Tuple<IEnumerable, List<Cell>>>();

        /// <summary>
        /// Unlike a real ListView, which builds cells only for the rows scrolled into view, this
        /// builds one cell for every item at once. Every row is then listed and can be acted on
        /// without scrolling.
        /// </summary>
        static List<Cell> Rows(ListView list)
        {
            var items = list.ItemsSource;
            if (rows.TryGetValue(list, out var cached) && ReferenceEquals(cached.Item1, items) && cached.Item2.Count == Count(items)) return cached.Item2;
            var cells = new List<Cell>();
            foreach (object item in Flatten(list, items))
            {
                Cell cell = list.ItemTemplate?.CreateContent() as Cell ?? new TextCell { Text = item?.ToString() };
                cell.BindingContext = item;
                cell.Parent = list;
                cells.Add(cell);
            }
            rows.AddOrUpdate(list, Tuple.Create(items, cells));
            return cells;
        }

        static int Count(IEnumerable items) => items == null ? 0 : items.Cast<object>().Count();

        static IEnumerable<object> Flatten(ListView list, IEnumerable items)
        {
            if (items == null) yield break;
            foreach (object item in items)
            {
                if (list.IsGroupingEnabled && item is IEnumerable group && !(item is string))
                    foreach (object inner in group) yield return inner;
                else yield return item;
            }
        }

        // ---- what the user does

        static Element Find(string name, string row = "")
        {
            Page page = FormsPlatform.Visible(FormsPlatform.Top);
            var names = Names(page);
            var named = names.Where(p => p.Value == name).Select(p => p.Key).ToList();
            // A view in a list's row: `tap NAME ROW` (the first row that has it when no row is given).
            foreach (var list in named.Count == 0 ? Descendants(page).OfType<ListView>().Where(Shown) : Enumerable.Empty<ListView>())
            {
                var rowViews = Children(list).ToList();
                named.AddRange((row.Length > 0 ? rowViews.Skip(int.Parse(row)).Take(1) : rowViews)
                    .SelectMany(r => RowNames(r, new Dictionary<Element, string>()).Where(p => p.Value == name).Select(p => p.Key)));
            }
            if (named.Count == 0) throw new ArgumentException("no view named " + name);
            return named.FirstOrDefault(Shown) ?? throw new InvalidOperationException(name + " is not shown");
        }

        static bool Shown(Element element)
        {
            for (Element e = element; e != null; e = e.Parent)
                if (e is VisualElement v && !v.IsVisible) return false;
            return true;
        }

        static void Tap(Element element)
        {
            // On a real screen a tap on a disabled view does nothing; here it fails, and the error
            // is printed above the screen.
            if (element is VisualElement v && !v.IsEnabled) throw new InvalidOperationException("the view is disabled");
            switch (element)
            {
                case Button b: ((IButtonController)b).SendClicked(); return;
                case ImageButton i: ((IButtonController)i).SendClicked(); return;
                case SwipeItem s: ((ISwipeItem)s).OnInvoked(); return;
                case Switch s: s.IsToggled = !s.IsToggled; return;
                case RadioButton r: r.IsChecked = true; return;
            }
            // The first TapGestureRecognizer found on the view or an ancestor fires after a single
            // tap. Its NumberOfTapsRequired is ignored, though a real recognizer that needs two
            // taps would not fire on one.
            for (Element e = element; e != null; e = e.Parent)
            {
                if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(tap, new object[] { view });
                    return;
                }
                if (e is ViewCell cell && cell.Parent is ListView list)
                {
                    int index = Rows(list).IndexOf(cell);
                    list.SelectedItem = cell.BindingContext;
                    list.NotifyRowTapped(0, index, cell);
                    return;
                }
            }
            throw new InvalidOperationException(element.GetType().Name + " can't be tapped");
        }

        static void Type(Element element, string text)
        {
            switch (element)
            {
                // A real keyboard changes Text keystroke by keystroke and raises Completed only
                // when return is pressed. Here the whole text is set in one step and Completed is
                // raised every time.
                case Entry e: e.Text = text; ((IEntryController)e).SendCompleted(); return;
                case Editor e: e.Text = text; return;
                default: throw new InvalidOperationException(element.GetType().Name + " takes no text");
            }
        }

        static void Pick(Element element, string value)
        {
            switch (element)
            {
                case Picker p: p.SelectedIndex = int.Parse(value); return;
                case DatePicker d: d.Date = DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture); return;
                case TimePicker t: t.Time = TimeSpan.ParseExact(value, @"hh\:mm", CultureInfo.InvariantCulture); return;
                case Slider s: s.Value = double.Parse(value, CultureInfo.InvariantCulture); return;
                case ListView l:
                    var cell = Rows(l)[int.Parse(value)];
                    l.SelectedItem = cell.BindingContext;
                    l.NotifyRowTapped(0, int.Parse(value), cell);
                    return;
                default: throw new InvalidOperationException(element.GetType().Name + " has nothing to pick");
            }
        }

        static void Back()
        {
            Page top = FormsPlatform.Top;
            if (top != null && top.SendBackButtonPressed()) return;
            if (FormsPlatform.ModalStack.Count > 0) top.Navigation.PopModalAsync();
            else if (Activities.Top != null) Activities.Top.Finish();
        }

        static void Answer(string text)
        {
            var dialog = FormsPlatform.Dialogs.LastOrDefault() ?? throw new InvalidOperationException("no dialog is open");
            FormsPlatform.Answer(dialog, text);
        }
    }
}

// The stand-in phone: starts the launcher activity as Android does, prints the page on top as
// text and takes touches, one command a line (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace SolriTor.Device
{
    public static class Phone
    {
        /// <summary>Creates the launcher activity of the app's assembly and calls OnCreate on the main thread.</summary>
        public static void Start(Assembly app)
        {
            HeadlessPlatform.StartMainThread();
            var launcher = app.GetTypes().First(t => t.GetCustomAttribute<Android.App.ActivityAttribute>()?.MainLauncher == true);
            HeadlessPlatform.Run(() => ((Android.App.Activity)Activator.CreateInstance(launcher)).PerformCreate(null));
        }

        static Page Top => HeadlessPlatform.CurrentPage(Application.Current.MainPage);

        /// <summary>Runs one command line and returns what it prints.</summary>
        public static string Execute(string line)
        {
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return "";
            var command = words[0];
            var target = words.Length > 1 ? words[1] : null;
            var rest = words.Length > 2 ? words[2] : null;
            switch (command)
            {
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(target, CultureInfo.InvariantCulture)));
                    HeadlessPlatform.WaitIdle();
                    return "";
                case "answer":
                    HeadlessPlatform.AlertAnswer = target == "yes";
                    return "";
            }
            return HeadlessPlatform.Run(() =>
            {
                switch (command)
                {
                    case "screen": return Screen();
                    case "type": return Type(Find(target), rest ?? "");
                    case "tap": return Tap(Find(target));
                    case "row": return Row(Find(target), int.Parse(rest));
                    // This sets the choice directly. On Android, a Picker's choice is made in a
                    // dialog that tapping the Picker opens, and this stub opens no such dialog.
                    case "pick": ((Picker)Find(target).Element).SelectedIndex = int.Parse(rest); return "";
                    case "date": ((DatePicker)Find(target).Element).Date = DateTime.ParseExact(rest, "yyyy-MM-dd", CultureInfo.InvariantCulture); return "";
                    case "menu": Flyout().IsPresented = true; return "";
                    // When no page handles back, this stub only prints [exit], and the app and its
                    // pages stay as they were for the next command. On Android, a back press that
                    // the pages leave unhandled leaves the activity.
                    case "back": return Application.Current.MainPage.SendBackButtonPressed() ? "" : "[exit]\n";
                    default: return $"unknown command: {command}\n";
                }
            });
        }

        static FlyoutPage Flyout()
        {
            Page page = Application.Current.MainPage;
            while (!(page is FlyoutPage) && page is IPageContainer<Page> container)
                page = container.CurrentPage;
            return page as FlyoutPage ?? throw new InvalidOperationException("no side menu on this page");
        }

        /// <summary>An element on screen; rows of lists are built from their templates for their items.</summary>
        class Shown
        {
            public Element Element;
            public int Depth;
            public View List;
            public int Row;
        }

        static IEnumerable<Shown> Walk(Page page)
        {
            foreach (var item in page.ToolbarItems)
                yield return new Shown { Element = item };
            var title = NavigationPage.GetTitleView(page);
            if (title != null)
                foreach (var shown in Walk(title, 0))
                    yield return shown;
            if (page is ContentPage content && content.Content != null)
                foreach (var shown in Walk(content.Content, 0))
                    yield return shown;
        }

        /// <summary>Marks where a list with a header shows its rows.</summary>
        const int RowsMark = -1;

        static IEnumerable<Shown> Walk(Element element, int depth)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return new Shown { Element = element, Depth = depth };
            if (element is ListView || element is ItemsView)
            {
                // A list's header scrolls with it, above its rows.
                if ((element as ListView)?.Header is View header)
                {
                    foreach (var shown in Walk(header, depth + 1))
                        yield return shown;
                    yield return new Shown { Element = element, Depth = RowsMark };
                }
                yield break;
            }
            IEnumerable<Element> children = element is ContentView view ? new[] { view.Content }
                : element is ScrollView scroll ? new[] { scroll.Content }
                : element is Frame frame ? new[] { frame.Content }
                : ((IElementController)element).LogicalChildren;
            foreach (var child in children.Where(c => c != null))
                foreach (var shown in Walk(child, depth + 1))
                    yield return shown;
        }

        /// <summary>The rows of a list: group headers and one entry per item, each a view bound to its item.</summary>
        static List<(object Item, int Group, int Index, Element View, bool Header)> Rows(View list)
        {
            var rows = new List<(object, int, int, Element, bool)>();
            var source = list is ListView lv ? lv.ItemsSource : ((ItemsView)list).ItemsSource;
            if (source == null)
                return rows;
            var grouped = list is ListView l ? l.IsGroupingEnabled : list is GroupableItemsView g && g.IsGrouped;
            var group = 0;
            foreach (var entry in source)
            {
                if (grouped)
                {
                    rows.Add((entry, group, -1, Build(list, entry, true), true));
                    var index = 0;
                    foreach (var item in (IEnumerable)entry)
                        rows.Add((item, group, index++, Build(list, item, false), false));
                    group++;
                }
                else
                    rows.Add((entry, 0, rows.Count, Build(list, entry, false), false));
            }
            return rows;
        }

        static Element Build(View list, object item, bool header)
        {
            DataTemplate template;
            if (list is ListView listView)
                template = header ? listView.GroupHeaderTemplate : listView.ItemTemplate;
            else
                template = header ? ((GroupableItemsView)list).GroupHeaderTemplate : ((ItemsView)list).ItemTemplate;
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, list);
            if (template == null)
            {
                var text = header && list is ListView withBinding && withBinding.GroupDisplayBinding is Binding binding
                    ? item.GetType().GetProperty(binding.Path)?.GetValue(item)?.ToString() : item?.ToString();
                return new Label { Text = text };
            }
            var content = template.CreateContent();
            var element = content is ViewCell cell ? cell.View : content is TextCell textCell ? new Label { Text = textCell.Text } : (Element)content;
            if (content is BindableObject bindable)
                bindable.BindingContext = item;
            if (content is TextCell bound)
                element = new Label { Text = bound.Text + (string.IsNullOrEmpty(bound.Detail) ? "" : " " + bound.Detail) };
            // The cell keeps the template's name scope; it hangs under the list as on screen.
            ((Element)content).Parent = list;
            element.BindingContext = item;
            return element;
        }

        static string Text(Element element)
        {
            switch (element)
            {
                case Label label: return label.FormattedText?.ToString() ?? label.Text;
                case Button button: return button.Text;
                case SearchBar search: return search.Text ?? "";
                case Entry entry: return (entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text) + (string.IsNullOrEmpty(entry.Text) && entry.Placeholder != null ? $" (placeholder {entry.Placeholder})" : "");
                case Editor editor: return editor.Text;
                case Picker picker: return (picker.SelectedItem?.ToString() ?? picker.Title) + $" [{string.Join("|", picker.Items)}]";
                case DatePicker date: return date.Date.ToString("yyyy-MM-dd");
                case Switch toggle: return toggle.IsToggled ? "on" : "off";
                case CheckBox check: return (check.IsChecked ? "[x] " : "[ ] ") + check.GetType().GetProperty("Text")?.GetValue(check);
                case ToolbarItem tool: return tool.Text;
                case ActivityIndicator busy: return busy.IsRunning ? "running" : null;
                case Image image: return Picture(image.Source);
                case ImageButton button: return Picture(button.Source);
                default: return null;
            }
        }

        /// <summary>What a picture shows: its file, or the name of the resource it is read from.</summary>
        static string Picture(ImageSource source)
        {
            if (source is FileImageSource file)
                return $"[{file.File}]";
            // FromResource keeps the resource's name in the closures behind the stream.
            object closure = (source as StreamImageSource)?.Stream;
            for (var depth = 0; depth < 3 && closure is Delegate function; depth++)
            {
                var captured = function.Target?.GetType().GetFields().Select(f => f.GetValue(function.Target)).ToList() ?? new List<object>();
                if (captured.OfType<string>().FirstOrDefault() is string name)
                    return $"[{name.Split('.').Reverse().Skip(1).First()}]";
                closure = captured.OfType<Delegate>().FirstOrDefault();
            }
            return null;
        }

        static bool Tappable(Element element) => element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static bool Worth(Element element) => element is Image ? Tappable(element) : Text(element) != null || Tappable(element) || element is ImageButton || element is ListView || element is ItemsView;

        static string RowText(Element row) => string.Join(" | ", Walk(row, 0).Where(s => !(s.Element is Image)).Select(s => Text(s.Element)).Where(t => !string.IsNullOrWhiteSpace(t)));

        static string Screen()
        {
            var page = Top;
            var text = $"== {page.GetType().Name} \"{page.Title}\"\n";
            foreach (var shown in Walk(page).Where(s => Worth(s.Element)))
            {
                var element = shown.Element;
                if (shown.Depth != RowsMark)
                    text += $"  {element.StyleId ?? "-"} {element.GetType().Name}{(Text(element) is string t ? " \"" + t + "\"" : "")}\n";
                if (element is ListView || element is ItemsView)
                {
                    if ((element as ListView)?.Header is View && shown.Depth != RowsMark)
                        continue;
                    var n = 0;
                    foreach (var row in Rows((View)element))
                        text += row.Header ? $"    # {RowText(row.View)}\n" : $"    {n++}: {RowText(row.View)}\n";
                }
            }
            return text;
        }

        /// <summary>By x:Name, else the first element whose text holds the target, else the first of that type.</summary>
        static Shown Find(string target)
        {
            var shown = Walk(Top).Where(s => s.Depth != RowsMark).ToList();
            foreach (var list in shown.Select(s => s.Element).OfType<View>().Where(e => e is ListView || e is ItemsView).ToList())
            {
                var n = 0;
                foreach (var row in Rows(list).Where(r => !r.Header))
                {
                    foreach (var inRow in Walk(row.View, 0))
                    {
                        inRow.List = list;
                        inRow.Row = n;
                        shown.Add(inRow);
                    }
                    n++;
                }
            }
            // A finger can't use a disabled control.
            shown.RemoveAll(s => s.Element is VisualElement v && !v.IsEnabled && !(v is Layout));
            return shown.FirstOrDefault(s => s.Element.StyleId == target)
                ?? shown.FirstOrDefault(s => Text(s.Element)?.Contains(target) == true)
                ?? shown.FirstOrDefault(s => s.Element.GetType().Name == target)
                ?? throw new InvalidOperationException($"nothing on screen matches {target}");
        }

        static string Type(Shown shown, string text)
        {
            ((InputView)shown.Element).Text = text;
            return "";
        }

        static string Tap(Shown shown)
        {
            switch (shown.Element)
            {
                case Button button: ((IButtonController)button).SendClicked(); break;
                case ImageButton image: ((IButtonController)image).SendClicked(); break;
                case Switch toggle: toggle.IsToggled = !toggle.IsToggled; break;
                case CheckBox check: check.IsChecked = !check.IsChecked; break;
                case ToolbarItem tool: ((IMenuItemController)tool).Activate(); break;
                case View view when Tappable(view):
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        tap.SendTapped(view);
                    break;
                default:
                    // A tap lands on the nearest parent that takes it.
                    var parent = shown.Element.Parent;
                    while (parent != null && !Tappable(parent) && parent != shown.List)
                        parent = parent.Parent;
                    if (parent != null && parent == shown.List)
                        return Row(new Shown { Element = shown.List }, shown.Row);
                    if (parent == null)
                        throw new InvalidOperationException($"{shown.Element.GetType().Name} takes no tap");
                    return Tap(new Shown { Element = parent });
            }
            return "";
        }

        static string Row(Shown shown, int n)
        {
            var rows = Rows((View)shown.Element).Where(r => !r.Header).ToList();
            var row = rows[n];
            if (shown.Element is ListView list)
            {
                if (list.IsGroupingEnabled)
                    list.NotifyRowTapped(row.Group, row.Index, null);
                else
                    list.NotifyRowTapped(row.Index, null);
            }
            else
                ((SelectableItemsView)shown.Element).SelectedItem = row.Item;
            return "";
        }
    }

    static class Program
    {
        static void Main()
        {
            Phone.Start(typeof(SolriTor.Droid.MainActivity).Assembly);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    Console.Write(Phone.Execute(line));
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"[error] {ex.GetBaseException().Message}");
                }
            }
        }
    }
}

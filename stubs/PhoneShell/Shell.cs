// Stand-in for the phone itself running an app: the host's part and no more. It loads the app's
// assembly, creates the Application class found in it, launches it and starts its root frame at the
// app's first page; after each step it waits for the UI thread to settle (idle, no async handler
// awaiting, bounded) and prints the page shown with its texts - bindings read from the data context
// at print time, list items through their item templates - then the open popups and the application
// bar. It takes the user's commands one a line: tap X, type X TEXT, select X INDEX, enter X, hold X,
// appbar INDEX, menu INDEX, say TEXT, gps LAT,LON, toast TITLE|TEXT|PARAM, wait SECONDS, back, quit
// (X in double quotes where it has spaces and more follows).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.Audio;

namespace PhoneShell
{
    public class Shell
    {
        /// <summary>An element shown, with the text it shows (null: none).</summary>
        private sealed class Shown
        {
            public UIElement Element;
            public string Text;
            public string Hint;
            public string Suffix;

            /// <summary>A list item (IsItem) or an element of one: its list and index.</summary>
            public ItemsControl List;
            public int Index = -1;
            public bool IsItem;

            /// <summary>The text with its suffix.</summary>
            public string Shows { get { return string.Join(" ", new[] { Text, Suffix }.Where(t => !string.IsNullOrEmpty(t))); } }
        }

        private readonly string _appAssembly;
        private readonly string _appClass;
        private readonly string _firstPage;
        private Application _app;
        private PhoneApplicationFrame _frame;
        private volatile bool _closed;

        /// <param name="appAssembly">The app's assembly name (Scout).</param>
        /// <param name="appClass">Its Application class (full name); null: the one found in the assembly.</param>
        /// <param name="firstPage">The page the app starts at.</param>
        public Shell(string appAssembly, string appClass = null, string firstPage = "/MainPage.xaml")
        {
            _appAssembly = appAssembly;
            _appClass = appClass;
            _firstPage = firstPage;
        }

        /// <summary>How long a step may take to settle.</summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(10);

        /// <summary>Writes each command before what it gives (for commands read from a file).</summary>
        public bool Echo { get; set; }

        private static Dispatcher UIThread { get { return Deployment.Current.Dispatcher; } }

        /// <summary>Starts the app, shows its first page, then runs the commands until the input ends,
        /// `quit` or the app closes. False when the app could not be started.</summary>
        public bool Run(TextReader input, TextWriter output)
        {
            string error = OnUIThread(Start);
            if (error != null)
            {
                output.WriteLine("!! " + error);
                return false;
            }
            Step(output);
            string line;
            while (!_closed && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (Echo) output.WriteLine("> " + line);
                string word = line.Split(' ')[0];
                if (word == "quit") break;
                string rest = line.Substring(word.Length).Trim();
                double seconds;
                if (word == "wait") error = double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0 ? Pass(seconds) : "usage: wait SECONDS";
                else if (word == "hold") error = Hold(Unquote(rest));
                else if (word == "say") error = Say(rest);
                else if (word == "toast") error = Toast(rest);
                else error = OnUIThread(() => Execute(word, rest));
                if (error != null) output.WriteLine("!! " + error);
                Step(output);
            }
            if (!_closed)
            {
                OnUIThread(() => { _app.Terminate(); return null; });
                Settle();
                output.WriteLine("== closed");
            }
            return true;
        }

        #region Starting the app

        /// <summary>Creates the app's Application, launches it and navigates its root frame to the first page.</summary>
        private string Start()
        {
            Type type;
            string error = FindApplication(out type);
            if (error != null) return error;
            try
            {
                _app = (Application)Activator.CreateInstance(type);
                _app.Exit += (sender, e) => _closed = true;
                _app.Launch();
            }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                return "the app failed to start: " + inner;
            }
            _frame = FindRootFrame(_app);
            if (_frame == null) return "the app " + type.FullName + " made no root frame (RootVisual or RootFrame)";
            _frame.Navigate(new Uri(_firstPage, UriKind.Relative));
            return null;
        }

        private string FindApplication(out Type type)
        {
            type = null;
            Assembly assembly;
            try
            {
                assembly = Assembly.Load(new AssemblyName(_appAssembly));
            }
            catch (FileNotFoundException)
            {
                // Not among the shell's own references: the app's file beside the shell.
                string file = Path.Combine(AppContext.BaseDirectory, _appAssembly + ".dll");
                if (!File.Exists(file)) return "no app assembly " + _appAssembly;
                assembly = Assembly.LoadFrom(file);
            }
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            var found = types.Where(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .Where(t => _appClass == null || t.FullName == _appClass)
                .ToList();
            if (found.Count > 1) found = found.Where(t => t.Name == "App").ToList();
            if (found.Count != 1) return "no single Application class in " + _appAssembly + (_appClass != null ? " named " + _appClass : "");
            type = found[0];
            return null;
        }

        /// <summary>The frame the app shows its pages in: its RootVisual, else its RootFrame property.</summary>
        private static PhoneApplicationFrame FindRootFrame(Application app)
        {
            var frame = app.RootVisual as PhoneApplicationFrame;
            for (var type = app.GetType(); frame == null && type != null; type = type.BaseType)
            {
                var property = type.GetProperty("RootFrame", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (property == null || property.GetGetMethod(true) == null) continue;
                frame = property.GetValue(property.GetGetMethod(true).IsStatic ? null : app, null) as PhoneApplicationFrame;
            }
            return frame;
        }

        #endregion

        #region Running the UI thread

        /// <summary>Runs the work on the UI thread and waits for it; its answer is an error or null.</summary>
        private string OnUIThread(Func<string> work)
        {
            string answer = null;
            var done = new ManualResetEventSlim(false);
            UIThread.BeginInvoke(new Action(() =>
            {
                try
                {
                    answer = work();
                }
                catch (Exception e)
                {
                    var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                    answer = inner.GetType().Name + ": " + inner.Message;
                }
                finally
                {
                    done.Set();
                }
            }));
            return done.Wait(Timeout) ? answer : "the UI thread is still busy after " + Timeout.TotalSeconds + " s";
        }

        /// <summary>Waits until the UI thread is idle and no async method begun on it awaits its work
        /// (a navigation is queued work); a moment's quiet lets answers from other threads come back.
        /// False when the timeout passed first.</summary>
        private bool Settle()
        {
            var deadline = DateTime.UtcNow + Timeout;
            while (true)
            {
                var left = deadline - DateTime.UtcNow;
                if (left <= TimeSpan.Zero || !UIThread.WaitUntilIdle(left)) return false;
                if (_closed) return true;
                if (UIThread.PendingOperations > 0)
                {
                    Thread.Sleep(10);
                    continue;
                }
                Thread.Sleep(100);
                if (UIThread.WaitUntilIdle(TimeSpan.Zero) && UIThread.PendingOperations == 0) return true;
            }
        }

        /// <summary>After a step: waits for the app to settle, then prints what the phone shows.</summary>
        private void Step(TextWriter output)
        {
            if (!Settle()) output.WriteLine("!! still busy after " + Timeout.TotalSeconds + " s");
            if (_closed)
            {
                output.WriteLine("== closed");
                return;
            }
            List<string> lines = null;
            string error = OnUIThread(() =>
            {
                lines = Screen();
                return null;
            });
            if (error != null) output.WriteLine("!! " + error);
            if (lines != null) foreach (var line in lines) output.WriteLine(line);
        }

        #endregion

        #region Commands

        /// <summary>The phone's time passes (the UI thread runs its timers meanwhile).</summary>
        private static string Pass(double seconds)
        {
            Thread.Sleep(TimeSpan.FromSeconds(seconds));
            return null;
        }

        /// <summary>Press and hold as on the phone: ManipulationStarted, the Hold gesture a second later,
        /// then ManipulationCompleted.</summary>
        private string Hold(string x)
        {
            if (x.Length == 0) return "usage: hold X";
            Shown shown = null;
            string error = OnUIThread(() =>
            {
                string missing = Find(x, out shown);
                if (missing == null) shown.Element.PerformManipulation(true);
                return missing;
            });
            if (error != null || shown.Element == null) return error;
            Settle();
            Pass(1.1);
            return OnUIThread(() =>
            {
                shown.Element.PerformHold();
                shown.Element.PerformManipulation(false);
                return null;
            });
        }

        /// <summary>The push service delivers a toast to the app's open push channel, off the UI thread as on the phone.</summary>
        private static string Toast(string rest)
        {
            string[] parts = rest.Split('|');
            if (parts.Length != 3) return "usage: toast TITLE|TEXT|PARAM";
            return Microsoft.Phone.Notification.HttpNotificationChannel.DeliverToast(parts[0], parts[1], parts[2]) ? null : "the app has no open push channel";
        }

        /// <summary>The user speaks once the phone listens: its listening starts after its beep has played,
        /// which the audio player reports from its own thread.</summary>
        private string Say(string text)
        {
            var until = DateTime.UtcNow + Timeout;
            string error;
            while ((error = OnUIThread(() => Microphone.Speak(text) ? null : "the microphone is not listening")) != null && DateTime.UtcNow < until) Thread.Sleep(100);
            return error;
        }

        /// <summary>The command's target: in double quotes, else the whole text.</summary>
        private static string Unquote(string x)
        {
            return x.Length > 1 && x.StartsWith("\"") && x.EndsWith("\"") ? x.Substring(1, x.Length - 2) : x;
        }

        /// <summary>Splits off the command's first argument: in double quotes when it has spaces, else its first word.</summary>
        private static string Target(string rest, out string tail)
        {
            int end = rest.StartsWith("\"") ? rest.IndexOf('"', 1) : -1;
            string x = end > 0 ? rest.Substring(1, end - 1) : rest.Split(' ')[0];
            tail = rest.Substring(end > 0 ? end + 1 : x.Length).TrimStart();
            return x;
        }

        private string Execute(string word, string rest)
        {
            Shown shown;
            int index;
            string error;
            switch (word)
            {
                case "tap":
                    rest = Unquote(rest);
                    if (rest.Length == 0) return "usage: tap X";
                    if ((error = Find(rest, out shown)) != null) return error;
                    if (shown.List != null) return TapItem(shown.List, shown.Index, shown.Element);
                    var control = shown.Element as Control;
                    if (control != null && !control.IsEnabled) return rest + " is disabled";
                    shown.Element.PerformTap();
                    return null;

                case "type":
                    string text;
                    string name = Target(rest, out text);
                    if (name.Length == 0) return "usage: type X TEXT";
                    if ((error = Find(name, out shown)) != null) return error;
                    var passwordBox = shown.Element as PasswordBox;
                    var textBox = shown.Element as TextBox;
                    if (passwordBox != null)
                    {
                        passwordBox.Focus();
                        passwordBox.Password = text;
                        WriteBack(passwordBox, "Password");
                    }
                    else if (textBox != null)
                    {
                        textBox.Focus();
                        textBox.Text = text;
                        WriteBack(textBox, "Text");
                    }
                    else
                    {
                        return name + " is no text box";
                    }
                    return null;

                case "select":
                    int space = rest.LastIndexOf(' ');
                    if (space < 0 || !int.TryParse(rest.Substring(space + 1), out index)) return "usage: select X INDEX";
                    if ((error = Find(Unquote(rest.Substring(0, space).Trim()), out shown)) != null) return error;
                    var selector = shown.Element as Selector;
                    if (selector == null) return rest.Substring(0, space).Trim() + " is no list";
                    RealizeItems(selector);
                    if (index < 0 || index >= selector.Items.Count) return "no item " + index + " (" + selector.Items.Count + " items)";
                    selector.SelectedIndex = index;
                    WriteBack(selector, "SelectedIndex");
                    WriteBack(selector, "SelectedItem");
                    return null;

                case "appbar":
                case "menu":
                    var page = _frame.Content as PhoneApplicationPage;
                    var bar = page != null ? page.ApplicationBar : null;
                    if (bar == null || !bar.IsVisible) return "no application bar";
                    var list = word == "appbar" ? bar.Buttons : bar.MenuItems;
                    if (!int.TryParse(rest, out index) || index < 0 || index >= list.Count) return "no " + word + " item " + rest + " (" + list.Count + " items)";
                    var item = list[index] as ApplicationBarMenuItem;
                    if (item == null || !item.IsEnabled) return word + " " + index + " is disabled";
                    item.PerformClick();
                    return null;

                case "enter":
                    if (rest.Length == 0) return "usage: enter X";
                    if ((error = Find(Unquote(rest), out shown)) != null) return error;
                    shown.Element.PerformKey(System.Windows.Input.Key.Enter);
                    return null;

                case "gps":
                    string[] parts = rest.Split(',');
                    double latitude, longitude;
                    if (parts.Length != 2 || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                        || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out longitude)) return "usage: gps LAT,LON";
                    System.Device.Location.GeoCoordinateWatcher.Move(new System.Device.Location.GeoCoordinate(latitude, longitude));
                    return null;

                case "back":
                    _frame.PerformBackKey();
                    return null;

                default:
                    return "unknown command: " + word + " (tap X, type X TEXT, select X INDEX, enter X, hold X, appbar INDEX, menu INDEX, say TEXT, gps LAT,LON, toast TITLE|TEXT|PARAM, wait SECONDS, back, quit)";
            }
        }

        /// <summary>The element named X, else the one showing the text X (exactly, then ignoring case):
        /// in the open popups, the newest first, then in the page.</summary>
        private string Find(string x, out Shown found)
        {
            var shown = new List<Shown>();
            foreach (var popup in VisualTreeHelper.GetOpenPopups().Reverse()) Walk(popup.Child, shown, null, -1);
            Walk(_frame.Content as UIElement, shown, null, -1);
            found = shown.FirstOrDefault(s => !s.IsItem && s.Element is FrameworkElement && ((FrameworkElement)s.Element).Name == x)
                ?? shown.FirstOrDefault(s => s.Text == x || s.Hint == x)
                ?? shown.FirstOrDefault(s => string.Equals(s.Text, x, StringComparison.OrdinalIgnoreCase) || string.Equals(s.Hint, x, StringComparison.OrdinalIgnoreCase));
            return found == null ? "no element " + x : null;
        }

        /// <summary>A tap on a list item: the list selects it, then the tap goes to the element in the
        /// item and to the list.</summary>
        private string TapItem(ItemsControl list, int index, UIElement element)
        {
            RealizeItems(list);
            var selector = list as Selector;
            if (selector != null && index < selector.Items.Count)
            {
                selector.SelectedIndex = index;
                WriteBack(selector, "SelectedIndex");
                WriteBack(selector, "SelectedItem");
            }
            if (element != null) element.PerformTap();
            list.PerformTap();
            return null;
        }

        /// <summary>A list whose ItemsSource is a binding not applied gets the bound items.</summary>
        private static void RealizeItems(ItemsControl list)
        {
            object bound;
            if (list.ItemsSource == null && list.Items.Count == 0 && Bound(list, "ItemsSource", out bound) && bound is IEnumerable)
            {
                list.ItemsSource = (IEnumerable)bound;
            }
        }

        /// <summary>What the user changed goes back to the source of a two-way binding.</summary>
        private static void WriteBack(DependencyObject element, string property)
        {
            BindingBase written;
            var binding = element.Bindings.TryGetValue(property, out written) ? written as Binding : null;
            if (binding == null || binding.Mode != BindingMode.TwoWay || binding.Path == null || string.IsNullOrEmpty(binding.Path.Path)) return;
            string path = binding.Path.Path;
            int dot = path.LastIndexOf('.');
            object owner = ReadPath(SourceOf(element, binding), dot < 0 ? null : path.Substring(0, dot));
            var target = owner == null ? null : FindProperty(owner.GetType(), path.Substring(dot + 1));
            object value = FindProperty(element.GetType(), property).GetValue(element, null);
            if (binding.Converter != null) value = binding.Converter.ConvertBack(value, target != null ? target.PropertyType : typeof(object), binding.ConverterParameter, CultureInfo.CurrentCulture);
            if (target != null && target.CanWrite && (value == null || target.PropertyType.IsInstanceOfType(value))) target.SetValue(owner, value, null);
        }

        #endregion

        #region What the phone shows

        /// <summary>The page shown with its texts, its application bar, then each open popup.</summary>
        private List<string> Screen()
        {
            var lines = new List<string>();
            var page = _frame.Content as UIElement;
            lines.Add("== page: " + (page == null ? "(none)" : page.GetType().FullName + " (" + (_frame.CurrentSource != null ? _frame.CurrentSource.OriginalString : "") + ")"));
            Print(page, lines);
            var phonePage = page as PhoneApplicationPage;
            var bar = phonePage != null ? phonePage.ApplicationBar : null;
            if (bar != null && bar.IsVisible)
            {
                for (int i = 0; i < bar.Buttons.Count; i++) lines.Add("  appbar " + i + ": " + BarText(bar.Buttons[i]));
                for (int i = 0; i < bar.MenuItems.Count; i++) lines.Add("  menu " + i + ": " + BarText(bar.MenuItems[i]));
            }
            foreach (var popup in VisualTreeHelper.GetOpenPopups())
            {
                lines.Add("== popup" + (string.IsNullOrEmpty(popup.Name) ? "" : " " + popup.Name));
                Print(popup.Child, lines);
            }
            return lines;
        }

        private static string BarText(object item)
        {
            var menuItem = item as IApplicationBarMenuItem;
            if (menuItem == null) return "";
            return Clean(menuItem.Text) + (menuItem.IsEnabled ? "" : " (disabled)");
        }

        private static void Print(UIElement root, List<string> lines)
        {
            var shown = new List<Shown>();
            Walk(root, shown, null, -1);
            foreach (var s in shown)
            {
                if (s.IsItem)
                {
                    var selector = s.List as Selector;
                    lines.Add("  " + Label(s.List) + " [" + s.Index + "]" + (selector != null && selector.SelectedIndex == s.Index ? " (selected)" : "") + ": " + s.Text);
                }
                else if (s.List == null && s.Text != null)
                {
                    lines.Add("  " + Label(s.Element) + ": " + s.Shows);
                }
            }
        }

        private static string Label(UIElement element)
        {
            var named = element as FrameworkElement;
            return element.GetType().Name + (named != null && !string.IsNullOrEmpty(named.Name) ? " " + named.Name : "");
        }

        /// <summary>Collects the visible elements under the node in tree order, with their texts; the
        /// items of a list through its item template (each item, then the elements of it).</summary>
        private static void Walk(UIElement element, List<Shown> shown, ItemsControl list, int index)
        {
            if (element == null || element is Popup || IsCollapsed(element)) return;
            var s = new Shown { Element = element, List = list, Index = index };
            Describe(s);
            shown.Add(s);
            var header = FindProperty(element.GetType(), "Header");
            if (header != null && header.GetValue(element, null) is UIElement) Walk((UIElement)header.GetValue(element, null), shown, list, index);
            var items = element as ItemsControl;
            if (items != null)
            {
                var selector = items as Selector;
                int i = 0;
                foreach (var item in ItemsOf(items))
                {
                    int at = shown.Count;
                    if (item is UIElement) Walk((UIElement)item, shown, list, index);
                    else AddItem(items, item, i, shown);
                    if (selector != null && selector.SelectedIndex == i && item is UIElement && shown.Count > at) shown[at].Suffix = "(selected)";
                    i++;
                }
                return;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Walk(VisualTreeHelper.GetChild(element, i) as UIElement, shown, list, index);
            }
        }

        /// <summary>A data item: its template built against it, its text the texts that shows (a check box's with its state).</summary>
        private static void AddItem(ItemsControl items, object item, int index, List<Shown> shown)
        {
            var visual = Visual(items.ItemTemplate, item);
            var inner = new List<Shown>();
            Walk(visual, inner, items, index);
            string text;
            if (visual != null) text = string.Join(" | ", inner.Where(e => e.List == items && !e.IsItem).Select(e => e.Shows).Where(t => t.Length > 0));
            else text = Text(string.IsNullOrEmpty(items.DisplayMemberPath) ? item : ReadPath(item, items.DisplayMemberPath)) ?? "";
            shown.Add(new Shown { Element = visual, Text = text, List = items, Index = index, IsItem = true });
            shown.AddRange(inner);
        }

        /// <summary>The template's content built, its data context the item.</summary>
        private static UIElement Visual(DataTemplate template, object item)
        {
            if (template == null) return null;
            var visual = template.LoadContent() as FrameworkElement;
            if (visual != null) visual.DataContext = item;
            return visual;
        }

        private static IEnumerable ItemsOf(ItemsControl items)
        {
            object bound;
            if (items.ItemsSource == null && items.Items.Count == 0 && Bound(items, "ItemsSource", out bound)) return bound as IEnumerable ?? new object[0];
            return items.Items.ToList();
        }

        /// <summary>The text the element shows (null: none), a text box's hint, a toggle's state.</summary>
        private static void Describe(Shown s)
        {
            object value;
            var element = s.Element;
            var textBlock = element as TextBlock;
            var textBox = element as TextBox;
            var passwordBox = element as PasswordBox;
            var content = element as ContentControl;
            if (textBlock != null)
            {
                s.Text = Bound(textBlock, "Text", out value) ? Text(value) : textBlock.Text;
                if (s.Text == "") s.Text = null;
            }
            else if (textBox != null)
            {
                s.Text = textBox.Text.Length == 0 && Bound(textBox, "Text", out value) ? Text(value) ?? "" : Clean(textBox.Text);
                var phoneTextBox = textBox as PhoneTextBox;
                if (phoneTextBox != null && !string.IsNullOrEmpty(phoneTextBox.Hint)) s.Hint = Clean(phoneTextBox.Hint);
                if (s.Text.Length == 0) s.Suffix = s.Hint != null ? "(hint: " + s.Hint + ")" : "(empty)";
            }
            else if (passwordBox != null)
            {
                s.Text = new string('*', passwordBox.Password.Length);
                if (s.Text.Length == 0) s.Suffix = "(empty)";
            }
            else if (content != null && !(content is Frame))
            {
                object shown = Bound(content, "Content", out value) ? value : content.Content;
                if (shown != null && !(shown is UIElement))
                {
                    var visual = Visual(content.ContentTemplate, shown);
                    if (visual == null) s.Text = Text(shown);
                    else
                    {
                        var inner = new List<Shown>();
                        Walk(visual, inner, null, -1);
                        s.Text = string.Join(" | ", inner.Where(e => !string.IsNullOrEmpty(e.Text)).Select(e => e.Text));
                    }
                }
            }
            if (s.Text == null)
            {
                var header = FindProperty(element.GetType(), "Header");
                if (header != null) s.Text = Bound(element, "Header", out value) ? Text(value) : Text(header.GetValue(element, null) as string);
            }
            var isChecked = FindProperty(element.GetType(), "IsChecked");
            if (isChecked != null && isChecked.PropertyType == typeof(bool?))
            {
                object state = Bound(element, "IsChecked", out value) ? value : isChecked.GetValue(element, null);
                s.Suffix = state as bool? == true ? "[on]" : "[off]";
                if (s.Text == null) s.Text = "";
            }
            if (s.Text == "" && s.Suffix == null) s.Text = null;
        }

        private static bool IsCollapsed(UIElement element)
        {
            object value;
            if (Bound(element, "Visibility", out value) && value is Visibility) return (Visibility)value == Visibility.Collapsed;
            return element.Visibility == Visibility.Collapsed;
        }

        private static string Text(object value)
        {
            return value == null ? null : Clean(Convert.ToString(value, CultureInfo.CurrentCulture));
        }

        /// <summary>One line: line breaks become " / ".</summary>
        private static string Clean(string text)
        {
            if (text == null) return null;
            return string.Join(" / ", text.Replace("\r\n", "\n").Split('\n', '\r').Select(t => t.Trim()).Where(t => t.Length > 0));
        }

        #endregion

        #region Bindings, read at print time

        /// <summary>The value of the property's {Binding}, read from its source now; false when the
        /// property has none.</summary>
        private static bool Bound(DependencyObject element, string property, out object value)
        {
            value = null;
            BindingBase written;
            var binding = element.Bindings.TryGetValue(property, out written) ? written as Binding : null;
            if (binding == null) return false;
            value = ReadPath(SourceOf(element, binding), binding.Path != null ? binding.Path.Path : null);
            if (binding.Converter != null) value = binding.Converter.Convert(value, typeof(object), binding.ConverterParameter, CultureInfo.CurrentCulture);
            if (value == null) value = binding.TargetNullValue ?? binding.FallbackValue;
            if (value != null && !string.IsNullOrEmpty(binding.StringFormat))
            {
                string format = binding.StringFormat.Contains("{0") ? binding.StringFormat : "{0:" + binding.StringFormat + "}";
                value = string.Format(CultureInfo.CurrentCulture, format, value);
            }
            return true;
        }

        /// <summary>The binding's source: its Source, the element it names, else the data context.</summary>
        private static object SourceOf(DependencyObject element, Binding binding)
        {
            if (binding.Source != null) return binding.Source;
            var framework = element as FrameworkElement;
            if (framework == null) return null;
            if (!string.IsNullOrEmpty(binding.ElementName)) return framework.FindName(binding.ElementName);
            return DataContextOf(framework);
        }

        /// <summary>The element's data context; a {Binding} on DataContext read from the parent's.</summary>
        private static object DataContextOf(FrameworkElement element)
        {
            if (element.ReadLocalValue(FrameworkElement.DataContextProperty) != DependencyProperty.UnsetValue) return element.DataContext;
            var parent = VisualTreeHelper.GetParent(element) as FrameworkElement;
            BindingBase written;
            var binding = element.Bindings.TryGetValue("DataContext", out written) ? written as Binding : null;
            if (binding != null) return ReadPath(binding.Source ?? (parent != null ? DataContextOf(parent) : null), binding.Path != null ? binding.Path.Path : null);
            return parent != null ? DataContextOf(parent) : null;
        }

        /// <summary>Reads a dotted path ("A.B.C"; "" or "." the source itself) by reflection.</summary>
        private static object ReadPath(object source, string path)
        {
            if (string.IsNullOrEmpty(path) || path == ".") return source;
            foreach (var part in path.Split('.'))
            {
                if (source == null) return null;
                var property = FindProperty(source.GetType(), part.Trim());
                if (property == null) return null;
                try
                {
                    source = property.GetValue(source, null);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return source;
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
        }

        #endregion
    }
}

// Stand-in for the phone: its screen as text. After each step it prints the page shown, the view
// model's bound values and its commands; it takes typing (set), taps (tap), the side menu (menu),
// the back button (back) and a return to the app (resume).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using ObroTra.ViewModels;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace ObroTra.StandIn
{
    public class Screen
    {
        private static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(400);
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

        private readonly Application _app;
        private readonly UiLoop _ui;
        private List<Page> _attached = new List<Page>();

        public Screen(Application app, UiLoop ui)
        {
            _app = app;
            _ui = ui;
        }

        /// <summary>
        /// Lets the app run until it is idle, then prints the page shown.
        /// </summary>
        public void Show()
        {
            Attach();
            if (!_ui.PumpUntilIdle(IsBusy, Quiet, Timeout, Attach))
            {
                Console.WriteLine("TIMEOUT still busy after " + Timeout.TotalSeconds + " s");
            }

            var page = ShownPage(out var path);
            if (page == null)
            {
                Console.WriteLine("PAGE none");
                return;
            }
            var viewModel = page.BindingContext;
            Console.WriteLine("PAGE " + path + (viewModel == null ? "" : " (" + viewModel.GetType().Name + ")"));
            if (viewModel == null)
            {
                return;
            }
            foreach (var property in Readable(viewModel.GetType()).Where(p => !typeof(ICommand).IsAssignableFrom(p.PropertyType)))
            {
                PrintValue(property.Name, Get(property, viewModel));
            }
            var commands = Readable(viewModel.GetType()).Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType));
            Console.WriteLine("COMMANDS " + string.Join(" ", commands.Select(p => p.Name)));
        }

        /// <summary>
        /// Runs one input line on the UI thread (this one).
        /// </summary>
        public void Do(string line)
        {
            var parts = line.Split(new[] { ' ' }, 3);
            var argument = parts.Length > 2 ? parts[2] : null;
            try
            {
                switch (parts[0])
                {
                    case "set" when parts.Length > 1:
                        Set(parts[1], argument ?? "");
                        break;
                    case "tap" when parts.Length > 1:
                        Tap(parts[1], argument);
                        break;
                    case "menu" when _app.MainPage is FlyoutPage flyout:
                        flyout.IsPresented = true;
                        break;
                    case "menu":
                        Console.WriteLine("ERROR no side menu on this page");
                        break;
                    case "back":
                        // When no page takes the back button, this only prints an error and the
                        // app stays on its page. In Xamarin.Forms on Android, an unhandled back
                        // press falls through to the activity, which closes.
                        if (_app.MainPage == null || !_app.MainPage.SendBackButtonPressed())
                        {
                            Console.WriteLine("ERROR nothing to go back to");
                        }
                        break;
                    case "resume":
                        // Only the resume is raised here, with no sleep sent first. On a phone,
                        // the app would have gone to sleep before it came back.
                        _app.SendResume();
                        break;
                    default:
                        Console.WriteLine("ERROR unknown input: " + line + " (set <Property> <text|#n>, tap <Command> [#n|text], menu, back, resume, quit)");
                        break;
                }
            }
            catch (Exception e)
            {
                e = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine("EXCEPTION " + e.GetType().Name + ": " + e.Message);
                Console.Error.WriteLine(e);
            }
        }

        private void Set(string name, string text)
        {
            var viewModel = ShownPage(out _)?.BindingContext;
            // A dotted path (Profile.Address), as a two-way binding writes it: the last name is set
            // on what the names before it read.
            var names = name.Split('.');
            var target = viewModel;
            foreach (var part in names.Take(names.Length - 1))
            {
                target = target?.GetType().GetProperty(part)?.GetValue(target);
            }
            var property = target?.GetType().GetProperty(names.Last());
            if (property == null || !property.CanWrite)
            {
                Console.WriteLine("ERROR no settable " + name + " on " + viewModel?.GetType().Name);
                return;
            }
            if (property.PropertyType == typeof(ZXing.Result))
            {
                // A scan: through the scanner view when the page shows one that is scanning.
                var scanner = Find<ZXingScannerView>(ShownPage(out _));
                if (scanner != null && scanner.IsScanning && scanner.IsAnalyzing)
                {
                    scanner.Scan(text);
                }
                else
                {
                    // With no scanning view on the page, the result is written straight to the
                    // view model, where a phone would only get it from its scanner. This result
                    // has no raw bytes or result points, and its format is the All_1D group rather
                    // than the single format that a real scan reports.
                    property.SetValue(target, new ZXing.Result(text, null, null, ZXing.BarcodeFormat.All_1D));
                }
                return;
            }
            var value = IsRowPick(text, out var row) ? Row(viewModel, property.PropertyType, row) : Convert(text, property.PropertyType);
            property.SetValue(target, value);
        }

        private void Tap(string name, string argument)
        {
            var viewModel = ShownPage(out _)?.BindingContext;
            var property = viewModel?.GetType().GetProperty(name);
            if (property == null || !typeof(ICommand).IsAssignableFrom(property.PropertyType))
            {
                Console.WriteLine("ERROR no command " + name + " on " + viewModel?.GetType().Name);
                return;
            }
            var command = (ICommand)property.GetValue(viewModel);
            var parameterType = typeof(object);
            for (var type = command?.GetType(); type != null; type = type.BaseType)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Command<>))
                {
                    parameterType = type.GetGenericArguments()[0];
                }
            }
            object parameter = null;
            if (argument != null)
            {
                parameter = IsRowPick(argument, out var row) ? Row(viewModel, parameterType, row) : Convert(argument, parameterType);
            }
            if (command == null || !command.CanExecute(parameter))
            {
                Console.WriteLine("DISABLED " + name);
                return;
            }
            command.Execute(parameter);
        }

        /// <summary>
        /// As the platform's renderers do: the pages on the phone's screen (the main page, a flyout
        /// page's menu and detail, a navigation page's current page) appear when they come and
        /// disappear when they go.
        /// </summary>
        private void Attach()
        {
            var attached = new List<Page>();
            for (var page = _app.MainPage; page != null; page = (page as NavigationPage)?.CurrentPage ?? (page as FlyoutPage)?.Detail)
            {
                attached.Add(page);
                if (page is FlyoutPage flyout && flyout.Flyout != null)
                {
                    attached.Add(flyout.Flyout);
                }
            }
            var gone = _attached.Except(attached).ToList();
            var came = attached.Except(_attached).ToList();
            _attached = attached;
            gone.ForEach(x => x.SendDisappearing());
            came.ForEach(x => x.SendAppearing());
        }

        private bool IsBusy()
        {
            return _app.MainPage == null || (ShownPage(out _)?.BindingContext as ViewModelBase)?.IsBusy == true;
        }

        /// <summary>
        /// The page on top: the main page, going into the menu page (when shown) or the detail of a
        /// flyout page, and to the current page of a navigation page.
        /// </summary>
        private Page ShownPage(out string path)
        {
            var names = new List<string>();
            var page = _app.MainPage;
            while (true)
            {
                if (page is FlyoutPage flyout)
                {
                    names.Add(flyout.GetType().Name);
                    page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                }
                else if (page is NavigationPage navigation)
                {
                    page = navigation.CurrentPage;
                }
                else
                {
                    break;
                }
            }
            if (page != null)
            {
                names.Add(page.GetType().Name);
            }
            path = string.Join(" > ", names);
            return page;
        }

        private static T Find<T>(Element element) where T : Element
        {
            if (element == null || element is T)
            {
                return (T)element;
            }
            return ((IElementController)element).LogicalChildren.Select(Find<T>).FirstOrDefault(x => x != null);
        }

        /// <summary>
        /// Row n (from 1) of the view model's first list whose rows are of the type wanted.
        /// </summary>
        private static object Row(object viewModel, Type type, int n)
        {
            foreach (var property in Readable(viewModel.GetType()))
            {
                var rowType = RowType(property.PropertyType);
                if (rowType != null && type.IsAssignableFrom(rowType) && Get(property, viewModel) is IEnumerable list)
                {
                    var rows = list.Cast<object>().ToList();
                    if (n >= 1 && n <= rows.Count)
                    {
                        return rows[n - 1];
                    }
                }
            }
            throw new ArgumentException("no row #" + n + " of " + type.Name + " on " + viewModel.GetType().Name);
        }

        private static Type RowType(Type type)
        {
            if (type == typeof(string) || !typeof(IEnumerable).IsAssignableFrom(type))
            {
                return null;
            }
            var enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? type
                : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0] ?? typeof(object);
        }

        private static bool IsRowPick(string text, out int row)
        {
            row = 0;
            return text.StartsWith("#") && int.TryParse(text.Substring(1), out row);
        }

        private static object Convert(string text, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(string) || target == typeof(object))
            {
                return text;
            }
            if (text.Length == 0 && (!type.IsValueType || target != type))
            {
                return null;
            }
            if (target.IsEnum)
            {
                return Enum.Parse(target, text, true);
            }
            return System.Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
        }

        private static IEnumerable<PropertyInfo> Readable(Type type)
        {
            // The view model's own properties, not those of Xamarin.Forms' BindableObject.
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.DeclaringType.Assembly != typeof(BindableObject).Assembly);
        }

        private static object Get(PropertyInfo property, object target)
        {
            try
            {
                return property.GetValue(target);
            }
            catch (Exception e)
            {
                return "<" + (e.InnerException ?? e).GetType().Name + ">";
            }
        }

        private static void PrintValue(string name, object value)
        {
            if (IsSimple(value))
            {
                Console.WriteLine("  " + name + " = " + Text(value));
            }
            else if (value is IEnumerable list)
            {
                var rows = list.Cast<object>().ToList();
                Console.WriteLine("  " + name + ": " + rows.Count + " rows");
                for (var i = 0; i < rows.Count; i++)
                {
                    Console.WriteLine("    #" + (i + 1) + " " + RowText(rows[i]));
                }
            }
            else if (value.GetType().Assembly == typeof(BindableObject).Assembly || !SimpleValues(value).Any())
            {
                Console.WriteLine("  " + name + " = <" + value.GetType().Name + ">");
            }
            else
            {
                Console.WriteLine("  " + name + ":");
                foreach (var (childName, childValue) in SimpleValues(value))
                {
                    Console.WriteLine("    " + childName + " = " + Text(childValue));
                }
            }
        }

        private static string RowText(object row)
        {
            if (IsSimple(row))
            {
                return Text(row);
            }
            var text = string.Join("; ", SimpleValues(row).Where(x => Text(x.Value).Length > 0).Select(x => x.Name + " = " + Text(x.Value)));
            return row is IEnumerable group ? "(" + group.Cast<object>().Count() + " rows) " + text : text;
        }

        private static IEnumerable<(string Name, object Value)> SimpleValues(object target)
        {
            return Readable(target.GetType()).Select(p => (p.Name, Get(p, target))).Where(x => IsSimple(x.Item2));
        }

        private static bool IsSimple(object value)
        {
            return value == null || value is string || value is Type || value is Uri || value.GetType().IsValueType;
        }

        private static string Text(object value)
        {
            var text = value is Type type ? type.Name
                : value is DateTime date ? date.ToString(date.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                : value is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture)
                : value?.ToString() ?? "";
            text = text.Replace("\r", "").Replace("\n", "\\n");
            return text.Length > 80 ? text.Substring(0, 60) + "... (" + text.Length + " chars)" : text;
        }
    }
}

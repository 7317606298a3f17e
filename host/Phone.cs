// Stand-in for the Android head's activity: starts the app as MainActivity does and turns the user's commands into taps, typing and device events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.FirebasePushNotification;
using Plugin.Media;
using Prism.Ioc;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZXing.Net.Mobile.Forms;

namespace ToolRegister.Host
{
    /// <summary>
    /// Plays the user at the phone. Start builds and starts the app, and Execute turns one command
    /// line into a tap, typing, a back press or a device event. Both end in Settle, which runs the
    /// main loop, sends Appearing, Disappearing and web loads, reads the Screen and prints it with
    /// pending messages, dialogs and phone requests.
    /// </summary>
    public sealed class Phone
    {
        /// <summary>
        /// Used only for web view page loads; the 20-second timeout surfaces as
        /// TaskCanceledException, which Load reports as a Timeout result.
        /// </summary>
        static readonly HttpClient web = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        /// <summary>
        /// Pages that have had SendAppearing and no SendDisappearing since; Sync compares this list
        /// with each fresh Screen so each page gets exactly the changes.
        /// </summary>
        readonly List<Page> shown = new List<Page>();
        /// <summary>
        /// The address each web view was last loaded with, so Sync loads a view again only when its
        /// address changes; weak keys let removed views be collected.
        /// </summary>
        readonly ConditionalWeakTable<WebView, string> loaded = new ConditionalWeakTable<WebView, string>();
        /// <summary>
        /// Notes and errors gathered during a command; Print writes them above the screen and then
        /// empties the list.
        /// </summary>
        readonly List<string> messages = new List<string>();
        /// <summary>
        /// Indexes into DeviceRequests.All and HeadlessPlatform.PhoneRequests up to which entries
        /// have been printed.
        /// </summary>
        int requestsSeen;
        int phoneRequestsSeen;

        public Application App { get; private set; }

        /// <summary>The screen as last read, after the app settled.</summary>
        public Screen Screen { get; private set; }

        /// <summary>
        /// Does MainActivity's part: sets the platform up, stores Preferences "Androidserial", registers what the
        /// Android head provides, creates the app and starts it. Returns the first screen as text.
        /// </summary>
        public string Start()
        {
            // Init must come first: it makes the calling thread the main thread and installs the
            // loop that all later work and Settle run on.
            HeadlessPlatform.Init();
            // From here on, exceptions the app leaves unhandled on the main loop appear as "! the
            // app failed" lines.
            HeadlessPlatform.Loop.UnhandledException = Report;
            // a new start has nothing left open from an earlier run in this process
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAllAsync(false);
            UserDialogs.Instance.HideLoading();
            // Device requests made before this start count as seen, so the first screen does not
            // show them.
            requestsSeen = DeviceRequests.All.Count;
            // Stored before the App exists, so the app finds it already at construction and start;
            // Serial gives the same value on every start on this machine.
            Preferences.Set("Androidserial", Serial());
            Xamarin.Forms.DependencyService.Register<IService.ILocation, LocationService>();
            try
            {
                // If the constructor throws, App keeps its earlier value (null on a first start),
                // the error is reported and Settle still prints a screen.
                App = new App(new HostInitializer());
                // as on Android, a new MainPage leaves the old modal pages behind
                App.PropertyChanged += (sender, e) =>
                {
                    // Pops each modal page from the new MainPage's navigation without animation;
                    // the stack is copied first because popping changes it.
                    if (e.PropertyName == nameof(Application.MainPage))
                        foreach (var modal in App.MainPage.Navigation.ModalStack.ToList())
                            App.MainPage.Navigation.PopModalAsync(false);
                };
                // Continuations of work begun in OnStart are queued on the loop and run during the
                // Settle below.
                App.SendStart();
            }
            catch (Exception e)
            {
                Report(e);
            }
            return Settle();
        }

        /// <summary>Runs one command line and returns what the user sees afterwards.</summary>
        public string Execute(string line)
        {
            // Example: "type 3 hello world" gives verb "type" and rest "3 hello world"; the verb
            // is case-insensitive, and an empty line acts as show.
            line = line?.Trim() ?? "";
            var space = line.IndexOf(' ');
            var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            try
            {
                // Any exception, including the usage errors Run throws, becomes a "! verb:
                // message" line, and the screen is still printed.
                Run(verb, rest);
            }
            catch (Exception e)
            {
                messages.Add("! " + verb + ": " + e.Message);
            }
            return Settle();
        }

        void Run(string verb, string rest)
        {
            switch (verb)
            {
                case "":
                case "show":
                    return;
                case "tap":
                    // Item removes the element number from rest; tap ignores whatever text follows
                    // it.
                    Tap(Item(ref rest));
                    return;
                case "type":
                    var field = Item(ref rest);
                    if (Blocked())
                        return;
                    // Only items that accept text carry a Type action; the text given is
                    // everything after the number, inner spaces included.
                    if (field.Type == null)
                        throw new InvalidOperationException(field.Number + " takes no text");
                    field.Type(rest);
                    return;
                case "answer":
                    if (HeadlessPlatform.TopDialog == null)
                        throw new InvalidOperationException("no alert is open");
                    // Answer matches trimmed button text case-insensitively; an empty text presses
                    // the single button of an alert that has only a cancel button.
                    if (!HeadlessPlatform.Answer(rest))
                        throw new InvalidOperationException("the alert has no answer \"" + rest + "\"");
                    return;
                case "back":
                    Back();
                    return;
                case "menu":
                    // The menu check comes before Blocked, so a page without a menu reports that
                    // even while an alert is open.
                    if (Screen?.Flyout == null)
                        throw new InvalidOperationException("this page has no menu");
                    if (Blocked())
                        return;
                    Screen.Flyout.IsPresented = true;
                    return;
                case "photo":
                    // The path is made absolute against the current directory and must exist
                    // before it is handed to CrossMedia.NextPhoto.
                    var path = Path.GetFullPath(rest);
                    if (!File.Exists(path))
                        throw new FileNotFoundException("no file " + path);
                    CrossMedia.NextPhoto = path;
                    messages.Add("(the camera's next picture is " + path + ")");
                    return;
                case "location":
                    // Example: "location 52.1, 4.3" and "location 52.1 4.3" both split into two
                    // parts; invariant culture means the decimal separator is always a dot.
                    var parts = rest.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length != 2)
                        throw new FormatException("location LAT LON");
                    Geolocation.Feed(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
                    messages.Add("(the phone is at " + parts[0] + ", " + parts[1] + ")");
                    return;
                case "network":
                    // Only exactly "on" or "off" are accepted; "ON" fails before the network
                    // changes.
                    if (rest != "on" && rest != "off")
                        throw new FormatException("network on|off");
                    Connectivity.Set(rest == "on" ? NetworkAccess.Internet : NetworkAccess.None);
                    messages.Add("(the phone's network is " + rest + ")");
                    return;
                case "scan":
                    var scanner = ZXingScannerPage.Current;
                    // Throws when no scanner page is current, so the text is never delivered to
                    // anything else.
                    if (scanner == null)
                        throw new InvalidOperationException("no scanner is open");
                    scanner.Scan(rest);
                    return;
                case "notify":
                    // Example: notify title=Hi "body=two words" gives the keys title and body,
                    // with the quotes keeping the space in the value.
                    CrossFirebasePushNotification.Current.RaiseNotificationReceived(Pairs(rest));
                    return;
                case "opened":
                    CrossFirebasePushNotification.Current.RaiseNotificationOpened(Pairs(rest));
                    return;
                case "token":
                    CrossFirebasePushNotification.Current.RaiseTokenRefresh(rest);
                    return;
                case "scroll":
                    Scroll();
                    return;
                default:
                    throw new InvalidOperationException("unknown command; commands: tap N, type N TEXT, answer TEXT, back, menu, photo PATH, location LAT LON, network off|on, scan TEXT, notify KEY=VALUE..., opened KEY=VALUE..., token TEXT, scroll, show, quit");
            }
        }

        ScreenItem Item(ref string rest)
        {
            // Example: rest "3 hello world" gives number "3" and leaves rest as "hello world".
            var space = rest.IndexOf(' ');
            var number = space < 0 ? rest : rest.Substring(0, space);
            rest = space < 0 ? "" : rest.Substring(space + 1);
            // NumberStyles.None accepts only plain digits, so "-1" or "+3" fail just as a number
            // the screen has no item for does.
            if (!int.TryParse(number, NumberStyles.None, CultureInfo.InvariantCulture, out var n) || Screen?[n] == null)
                throw new InvalidOperationException("no element " + number + " on the screen");
            return Screen[n];
        }

        // An open alert or the loading indicator covers the screen, as on the phone.
        bool Blocked()
        {
            // An alert is checked before the loading indicator; either one adds a note and stops
            // the action, so the app sees nothing.
            if (HeadlessPlatform.TopDialog != null)
            {
                messages.Add("(an alert is open: answer it first)");
                return true;
            }
            if (UserDialogs.Instance.IsLoading)
            {
                messages.Add("(the loading indicator covers the screen)");
                return true;
            }
            return false;
        }

        void Tap(ScreenItem item)
        {
            if (Blocked())
                return;
            var target = item;
            // A tap on an element without an action of its own goes up the Owner chain to the
            // nearest element that has one.
            while (target != null && target.Tap == null)
                target = target.Owner;
            if (target == null)
            {
                messages.Add("(nothing reacts to a tap on " + item.Number + ")");
                return;
            }
            target.Tap();
        }

        // The phone's back button: an open alert closes, then MainActivity.OnBackPressed (popup first, then Forms).
        void Back()
        {
            // The back press closes an open alert as cancelled; otherwise the loading indicator
            // swallows it; otherwise it goes through Rg.Plugins.Popup, with the callback below as
            // the Forms part.
            if (HeadlessPlatform.DismissDialog())
                return;
            if (UserDialogs.Instance.IsLoading)
            {
                messages.Add("(the loading indicator is showing)");
                return;
            }
            Rg.Plugins.Popup.Popup.SendBackPressed(() =>
            {
                var main = App?.MainPage;
                if (main == null)
                    return;
                // an open menu drawer closes first
                if (Screen?.Flyout != null && Screen.Flyout.IsPresented)
                {
                    Screen.Flyout.IsPresented = false;
                    return;
                }
                var modals = main.Navigation.ModalStack;
                if (modals.Count > 0)
                {
                    // The top modal page may handle the press itself; when it does not, it is
                    // popped with animation.
                    if (!modals[modals.Count - 1].SendBackButtonPressed())
                        main.Navigation.PopModalAsync();
                    return;
                }
                // False from the main page means Forms had nothing to go back to, so the press
                // leaves the app.
                if (!main.SendBackButtonPressed())
                    messages.Add("(the app closes: the phone shows its home screen)");
            });
        }

        // The user scrolls the lists on the screen to their end: rows come into view one by one, as on the phone.
        void Scroll()
        {
            // The list check comes before Blocked, so a screen without lists reports that even
            // under an alert.
            if (Screen == null || Screen.Lists.Count == 0)
                throw new InvalidOperationException("no list on the screen");
            if (Blocked())
                return;
            foreach (var view in Screen.Lists)
            {
                if (view is ListView list)
                {
                    // The cells are copied first and each gets an appearing event in order; rows
                    // that handlers add meanwhile are not included, so another scroll reaches
                    // them.
                    foreach (var cell in list.TemplatedItems.ToList())
                        ((IListViewController)list).SendCellAppearing(cell);
                }
                else if (view is ItemsView items)
                {
                    // One Scrolled event is sent per item, with LastVisibleItemIndex counting from
                    // 0 to count - 1; an empty or null source sends none.
                    var count = items.ItemsSource?.Cast<object>().Count() ?? 0;
                    for (var i = 0; i < count; i++)
                        items.SendScrolled(new ItemsViewScrolledEventArgs { LastVisibleItemIndex = i });
                }
            }
        }

        static IDictionary<string, object> Pairs(string text)
        {
            var data = new Dictionary<string, object>();
            foreach (var token in Tokens(text))
            {
                var eq = token.IndexOf('=');
                // eq <= 0 rejects both a token without '=' and one starting with it, such as "=x";
                // "a=b=c" gives key a the value "b=c", and a repeated key keeps its last value.
                if (eq <= 0)
                    throw new FormatException("KEY=VALUE expected, not \"" + token + "\"");
                data[token.Substring(0, eq)] = token.Substring(eq + 1);
            }
            return data;
        }

        // Splits on spaces; double quotes keep spaces inside a token.
        static IEnumerable<string> Tokens(string text)
        {
            var current = new StringBuilder();
            var quoted = false;
            var any = false;
            foreach (var c in text)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    // Setting any on a quote keeps an empty quoted token: "" yields an empty
                    // string instead of nothing.
                    any = true;
                }
                else if (c == ' ' && !quoted)
                {
                    if (any)
                        yield return current.ToString();
                    current.Clear();
                    any = false;
                }
                else
                {
                    current.Append(c);
                    any = true;
                }
            }
            if (any)
                yield return current.ToString();
        }

        /// <summary>
        /// Runs the main loop until the app settles, doing the platform's part in between (pages shown get
        /// Appearing, pages gone get Disappearing, web views load), and returns the screen as text.
        /// </summary>
        public string Settle()
        {
            Screen screen = null;
            // At most 20 rounds, each running the loop to idle, rereading the screen and syncing;
            // it stops once Sync changes nothing, so work started by Appearing events or web loads
            // shows in the printed screen.
            for (var round = 0; round < 20; round++)
            {
                HeadlessPlatform.Loop.RunUntilIdle();
                screen = Screen.Read(App);
                try
                {
                    if (!Sync(screen))
                        break;
                }
                catch (Exception e)
                {
                    // An exception from page events is reported, and the round counts as a change,
                    // so the loop goes on.
                    Report(e);
                }
            }
            Screen = screen;
            return Print(screen);
        }

        bool Sync(Screen screen)
        {
            var main = App?.MainPage;
            if (main != null)
            {
                // Marks the main page, its nested pages and each modal as shown by a platform, so
                // their alerts reach the dialog list.
                HeadlessPlatform.EnablePage(main);
                foreach (var modal in main.Navigation.ModalStack)
                    HeadlessPlatform.EnablePage(modal);
            }
            var changed = false;
            // Pages that left the screen get Disappearing first, the most recently shown one
            // first, before any new page gets Appearing.
            foreach (var page in shown.AsEnumerable().Reverse().Where(p => !screen.Shown.Contains(p)).ToList())
            {
                shown.Remove(page);
                page.SendDisappearing();
                changed = true;
            }
            foreach (var page in screen.Shown.Where(p => !shown.Contains(p)).ToList())
            {
                shown.Add(page);
                page.SendAppearing();
                changed = true;
            }
            foreach (var view in screen.WebViews)
            {
                var address = Screen.WebAddress(view);
                // Each view is loaded once per address; a new address on the same view loads it
                // again.
                if (loaded.TryGetValue(view, out var done) && done == address)
                    continue;
                loaded.AddOrUpdate(view, address);
                Load(view, address);
                changed = true;
            }
            return changed;
        }

        // The web view's page load: Navigating, the address fetched, then Navigated with how it went.
        static async void Load(WebView view, string address)
        {
            var source = view.Source;
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, address);
            view.SendNavigating(navigating);
            // A handler that cancels Navigating stops the load, so no status is set and no
            // Navigated event follows.
            if (navigating.Cancel)
                return;
            var result = WebNavigationResult.Success;
            Screen.WebStatus.AddOrUpdate(view, "loading");
            // Example: an http address whose host is not named by API_URL, WEB_URL or
            // VEHICLE_DATA_URL fails without a request, while an address that is not http or https
            // counts as Success without any fetch.
            if (Uri.TryCreate(address, UriKind.Absolute, out var uri) && (uri.Scheme == "http" || uri.Scheme == "https") && !OnThisMachine(uri))
            {
                // only this machine's servers are reachable from the host
                result = WebNavigationResult.Failure;
            }
            else if (uri != null && (uri.Scheme == "http" || uri.Scheme == "https"))
            {
                try
                {
                    // Only the status code is used; the response is disposed without reading its
                    // body.
                    using (var response = await web.GetAsync(uri))
                        result = response.IsSuccessStatusCode ? WebNavigationResult.Success : WebNavigationResult.Failure;
                }
                catch (TaskCanceledException)
                {
                    result = WebNavigationResult.Timeout;
                }
                catch (Exception)
                {
                    result = WebNavigationResult.Failure;
                }
            }
            // Example status: "loaded", or "not loaded: timeout", with ", outside this machine"
            // added when the host is not local.
            Screen.WebStatus.AddOrUpdate(view, result == WebNavigationResult.Success ? "loaded" : "not loaded: " + result.ToString().ToLowerInvariant() + (OnThisMachine(uri) ? "" : ", outside this machine"));
            view.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, address, result));
        }

        // Loopback, or a server that API_URL, WEB_URL or VEHICLE_DATA_URL names.
        static bool OnThisMachine(Uri uri)
        {
            // A null uri counts as local, so a source without an address never gets the
            // outside-this-machine note.
            if (uri == null || uri.IsLoopback)
                return true;
            // Only host names are compared, case-insensitively; ports and schemes are ignored, and
            // unset or unparsable variables never match.
            return new[] { "API_URL", "WEB_URL", "VEHICLE_DATA_URL" }
                .Select(Environment.GetEnvironmentVariable)
                .Any(setting => Uri.TryCreate(setting, UriKind.Absolute, out var named) && string.Equals(named.Host, uri.Host, StringComparison.OrdinalIgnoreCase));
        }

        string Print(Screen screen)
        {
            var text = new StringBuilder();
            foreach (var message in messages)
                text.AppendLine(message);
            messages.Clear();
            text.Append(screen?.Text ?? "== (no app) ==" + Environment.NewLine);
            // Dialogs print top first, each with its buttons; an action sheet lists destruction
            // before cancel.
            foreach (var dialog in HeadlessPlatform.Dialogs.Reverse())
            {
                if (dialog is AlertArguments alert)
                    text.AppendLine("-- alert " + Quoted(alert.Title) + ": " + Quoted(alert.Message) + " -- answer: " + string.Join(", ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(Quoted)));
                else if (dialog is ActionSheetArguments sheet)
                    text.AppendLine("-- choose " + Quoted(sheet.Title) + " -- answer: " + string.Join(", ", (sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null).Select(Quoted)));
            }
            var dialogs = UserDialogs.Instance;
            if (dialogs.IsLoading)
                text.AppendLine("-- loading" + (string.IsNullOrEmpty(dialogs.LoadingTitle) ? "" : " " + Quoted(dialogs.LoadingTitle)));
            if (dialogs.LastToast != null)
                text.AppendLine("-- toast " + Quoted(dialogs.LastToast));
            var requests = DeviceRequests.All;
            // Printing goes on from the last index shown, so each phone request appears exactly
            // once.
            for (; requestsSeen < requests.Count; requestsSeen++)
                text.AppendLine("-- phone: " + requests[requestsSeen]);
            var platformRequests = HeadlessPlatform.PhoneRequests;
            for (; phoneRequestsSeen < platformRequests.Count; phoneRequestsSeen++)
                text.AppendLine("-- phone: " + platformRequests[phoneRequestsSeen]);
            return text.ToString();
        }

        static string Quoted(string text) => "\"" + Screen.Show(text) + "\"";

        void Report(Exception e)
        {
            var inner = e;
            // Unwraps TargetInvocationException layers, such as the one MainLoop.Send adds, so the
            // note names the inner exception; the full chain still goes to standard error.
            while (inner is System.Reflection.TargetInvocationException && inner.InnerException != null)
                inner = inner.InnerException;
            messages.Add("! the app failed: " + inner.GetType().Name + ": " + inner.Message);
            Console.Error.WriteLine(e);
        }

        /// <summary>
        /// The phone's serial number: a stable value made from this machine's id (or its name), in the
        /// upper-case letters and digits of a device serial.
        /// </summary>
        public static string Serial()
        {
            // Uses /etc/machine-id where the file exists and is not blank, else the machine name.
            var id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
            if (id.Length == 0)
                id = Environment.MachineName;
            using (var sha = SHA256.Create())
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(id)).Take(8).Select(b => b.ToString("X2")));
        }
    }

    /// <summary>Registers what the Android head's initializer registers: nothing.</summary>
    public class HostInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}

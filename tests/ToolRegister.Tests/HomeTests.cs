using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Backend;
using ToolRegister.Host;
using ToolRegister.Popups;
using ToolRegister.Views;
using Xamarin.Essentials;
using Xunit;

namespace ToolRegister.Tests
{
    /// <summary>
    /// UI tests that drive the app on a headless phone from the home page and check both the screen
    /// text and the backend Store, which is read and changed only under Store.Gate.
    /// </summary>
    public class HomeTests : AppTest
    {
        // ---- home dashboard ----------------------------------------------------------------

        [Fact]
        public void HomeShowsUnreadCountVersionAndCopyright()
        {
            var me = NewAccount();
            var other = UserOf(NewAccount());
            MailTo(UserOf(me), other, "First", "one");
            MailTo(UserOf(me), other, "Second", "two");
            var screen = Home(me);
            Assert.IsType<HomePage>(CurrentPage);
            // Both mails are sent to this account and none is opened, so the unread badge must
            // read "2".
            Shows("label \"2\"", screen);
            Shows("The Tool Register V. " + AppInfo.Version + "." + AppInfo.BuildString, screen);
            // This is the two-digit year of the clock at run time, so the expectation follows the
            // machine date.
            Shows("Copyright © " + DateTime.Now.ToString("yy"), screen);
            Shows("button \"Logout\"", screen);
        }

        /// <summary>
        /// Each home button must open its own page type.
        /// </summary>
        [Theory]
        [InlineData("Tools and equipment", typeof(ToolsAndEquipment))]
        [InlineData("Referral", typeof(ReferralPage))]
        [InlineData("Dodgy Gear", typeof(DodgyGear))]
        [InlineData("Messages", typeof(Messages))]
        [InlineData("My account", typeof(SettingPage))]
        [InlineData("How to use", typeof(VideoPage))]
        public void HomeButtonsOpenTheirPages(string button, Type page)
        {
            Home(NewAccount());
            Tap(button);
            Assert.IsType(page, CurrentPage);
        }

        [Theory]
        [InlineData("Dodgy Gear", typeof(DodgyGear))]
        [InlineData("Send feedback", typeof(FeedbackPage))]
        public void MenuRowsOpenTheirPages(string row, Type page)
        {
            Home(NewAccount());
            Tap("Messages");
            // The menu is opened from the Messages page, and its header is expected to show "Test
            // User".
            var menu = Do("menu");
            Shows("Test User", menu);
            Tap(row);
            Assert.IsType(page, CurrentPage);
            // After a row is chosen, the menu must have closed as well as the page having changed.
            Hides("Menu (", Screen);
        }

        [Fact]
        public void ChoosingWelshOnHomeReloadsHomeInWelsh()
        {
            Home(NewAccount());
            // The "English" link opens the language popup.
            Tap("English");
            Assert.IsType<ChangeLanguage>(CurrentPopup);
            Tap("Welsh");
            Assert.IsType<HomePage>(CurrentPage);
            Assert.Null(CurrentPopup);
            Assert.Equal("cy", Preferences.Get("CountryCode", ""));
            Shows("link \"Welsh\"", Screen);
            // The English "Messages" label is gone, which shows that home was rebuilt in Welsh
            // rather than only the preference being saved.
            Hides("button \"Messages\"", Screen);
        }

        [Fact]
        public void SignOutEndsTheSessionAndShowsTheLoginPage()
        {
            var me = NewAccount();
            var user = UserOf(me);
            Home(me);
            var token = Helpers.Settings.AccessToken;
            // The server session is dropped so that the first Logout meets an expired session and
            // must alert instead of reaching the login page.
            lock (Store.Gate)
                Store.Sessions.Remove(token);
            Shows("alert \"Alert\": \"Your session has expired. Please log in again.\"", Tap("Logout"));
            Answer("OK");
            // The session is put back so that the second Logout goes through on the server.
            lock (Store.Gate)
                Store.Sessions[token] = user.Id;
            var login = Tap("Logout");
            Assert.IsType<MainPage>(CurrentPage);
            // The login page comes back filled with the account's user name and password.
            Shows("entry (Username) \"" + me.UserName + "\"", login);
            Assert.Equal(me.Password, ViewModel<ViewModels.MainPageViewModel>().PassWord);
            // UserID is reset to 0, not removed; the -1 default would reveal a removed key.
            Assert.Equal(0, Preferences.Get("UserID", -1));
            lock (Store.Gate)
            {
                // Logging out must clear both the user's sessions and their device registrations
                // on the server.
                Assert.False(Store.Sessions.ContainsValue(user.Id));
                Assert.DoesNotContain(Store.Devices, d => d.UserId == user.Id);
            }
        }

        [Fact]
        public void LosingTheConnectionOpensTheNetworkPageUntilItIsBack()
        {
            // This is a second start in the same process, so connectivity handling must survive
            // the app being created again.
            Start(); // an earlier start in this process, as when the phone creates the app again
            var me = NewAccount();
            Home(me);
            // a message arriving meanwhile is counted, on the main thread, when home shows again
            var countSetOffMainThread = new System.Collections.Generic.List<bool>();
            // Records, for each Count change, whether it ran off the main thread (IsInvokeRequired
            // is true there).
            ViewModel<ViewModels.HomePageViewModel>().PropertyChanged += (s, e) => { if (e.PropertyName == "Count") countSetOffMainThread.Add(Xamarin.Forms.Device.IsInvokeRequired); };
            MailTo(UserOf(me), UserOf(NewAccount()), "Offline", "one");
            try
            {
                Shows("toast \"Check Internet Connection\"", Do("network off"));
                Assert.IsType<NetworkConnectivity>(CurrentPage);
                // The network page is pushed over home: home plus this page makes 2.
                Assert.Equal(2, CurrentPage.Navigation.NavigationStack.Count);
                Shows("toast \"Please check your internet connection.\"", Tap("Refresh"));
                Assert.IsType<NetworkConnectivity>(CurrentPage);
                Shows("toast \"Internet Connected\"", Do("network on"));
                // The mail sent while offline is counted only when home shows again after Refresh.
                Shows("label \"1\"", Tap("Refresh"));
                Assert.IsType<HomePage>(CurrentPage);
                // Exactly one Count change happens, and it runs on the main thread.
                Assert.Equal(new[] { false }, countSetOffMainThread);
            }
            finally
            {
                // Connectivity is shared by later tests, so it is restored even when an assert
                // fails.
                Connectivity.Set(NetworkAccess.Internet);
            }
        }

        // ---- suspicious vehicle ------------------------------------------------------------

        [Fact]
        public void ReportingAnUnidentifiedPlateChecksItAndSavesTheReport()
        {
            var me = NewAccount();
            var user = UserOf(me);
            StartVehicleReport(me);
            // The photo gives no readable plate, so the user is asked to identify it by hand.
            Assert.IsType<NewConfirmPopup>(CurrentPopup);
            Shows("Unable to identify registration number.", Screen);
            Tap("check box");
            Tap("Continue");
            Assert.IsType<SuspiciousVehiclePopup>(CurrentPopup);
            // The plate is typed in lower case, and both the popup and the saved report expect it
            // upper case.
            Type("registration", "xy19zzz");
            Type("notes", "Parked by the gate");
            Tap("Continue");
            Assert.IsType<SuspiciousContinuePopup>(CurrentPopup);
            var dvla = Tap("Continue");
            Assert.IsType<DVLAPopup>(CurrentPopup);
            Shows("XY19ZZZ", dvla);
            // The vehicle data flags this plate twice, which matches Stolen and TaxExpired both
            // being true below.
            Assert.Equal(2, dvla.Split('\n').Count(l => l.Contains("label \"YES\"")));
            Shows("Notes - Parked by the gate", dvla);
            Shows("alert \"Success\": \"This vehicle has been successfully recorded.\"", Tap("Confirm"));
            Assert.Null(CurrentPopup);
            var report = VehicleReports(user).Last();
            Assert.Equal("XY19ZZZ", Field(report, "Registration"));
            Assert.Equal("Parked by the gate", Field(report, "Notes"));
            Assert.Equal((true, true, true), ((bool)Field(report, "Stolen"), (bool)Field(report, "TaxExpired"), (bool)Field(report, "IsManualIdentify")));
            // These come from the location set in StartVehicleReport.
            Assert.Equal((51.5m, -0.1m), ((decimal)Field(report, "Latitude"), (decimal)Field(report, "Longitude")));
            Assert.NotNull(Field(report, "Image"));
            // the next report, saved without the check, carries none of this vehicle's answers
            void NextReport(string plate)
            {
                // OK closes the previous success alert before the next photo is taken.
                Answer("OK");
                Do("photo " + Picture("car"));
                Tap("Suspicious vehicle");
                Tap("Continue");
                Tap("check box");
                Tap("Continue");
                Type("registration", plate);
                Tap("Continue");
            }
            NextReport("ab12cde");
            // Save skips the vehicle-data check, so Stolen and TaxExpired must not carry over from
            // XY19ZZZ.
            Tap("Save");
            Tap("Confirm");
            report = VehicleReports(user).Last();
            Assert.Equal(("AB12CDE", false, false), ((string)Field(report, "Registration"), (bool)Field(report, "Stolen"), (bool)Field(report, "TaxExpired")));
            // the check can't reach the licensing authority: the user is told, the loading goes
            NextReport("xy19zzz");
            // Nothing listens on loopback port 1, so the check fails to connect.
            Environment.SetEnvironmentVariable("VEHICLE_DATA_URL", "http://127.0.0.1:1/");
            try
            {
                var failed = Tap("Continue");
                Shows("alert \"Alert\": \"Something went wrong\"", failed);
                // The loading indicator must be gone after the failure, not left spinning.
                Hides("-- loading", failed);
            }
            finally
            {
                // The URL is shared by every later vehicle check, so it is always restored.
                Environment.SetEnvironmentVariable("VEHICLE_DATA_URL", TestServer.Url);
            }
        }

        [Fact]
        public void VehicleEntryRulesKeepTheReportOpen()
        {
            var me = NewAccount();
            StartVehicleReport(me);
            // the location must be recorded before the plate can be typed
            Shows("Please record this vehicle's location", Tap("Continue"));
            Answer("OK");
            Assert.IsType<NewConfirmPopup>(CurrentPopup);
            Tap("check box");
            Tap("Continue");
            // neither plate nor notes
            var empty = Tap("Continue");
            Shows("Please fill in notes", empty);
            Assert.IsType<SuspiciousVehiclePopup>(CurrentPopup);
            // a plate with a space is flagged while typing
            Shows("No spaces allowed in registration number", Type("registration", "ab12 cde"));
            // a plate the vehicle data does not know
            Type("registration", "zz99zzz");
            Type("notes", "Blue van");
            var unknown = Tap("Continue");
            // An unknown plate opens an alert, and OK goes back to the entry popup with its input
            // kept.
            Assert.IsType<AlertPop_Up>(CurrentPopup);
            Shows("Vehicale number is incorrect. Please change it and try again.", unknown);
            Tap("OK");
            Assert.IsType<SuspiciousVehiclePopup>(CurrentPopup);
            // the vehicle data answers with an error status: the number is not taken unchecked
            Environment.SetEnvironmentVariable("VEHICLE_DATA_URL", TestServer.Url + "down/");
            try
            {
                Type("registration", "xy19zzz");
                Shows("Failed", Tap("Continue"));
                Tap("OK");
            }
            finally
            {
                Environment.SetEnvironmentVariable("VEHICLE_DATA_URL", TestServer.Url);
            }
            Assert.IsType<SuspiciousVehiclePopup>(CurrentPopup);
            // None of the refusals above may save a report.
            Assert.Empty(VehicleReports(UserOf(me)));
        }

        [Fact]
        public void SavingNotesWithoutAPlateSavesTheReport()
        {
            var me = NewAccount();
            StartVehicleReport(me);
            Tap("check box");
            Tap("Continue");
            Type("notes", "No plate on it");
            Tap("Continue");
            // Notes without a plate need a confirmation before going on.
            Assert.IsType<VehicleConfirmPopup>(CurrentPopup);
            Tap("Yes");
            Assert.IsType<SuspiciousContinuePopup>(CurrentPopup);
            Tap("Save");
            Assert.IsType<SVehicleSavePopup>(CurrentPopup);
            Shows("Notes : No plate on it", Screen);
            Shows("alert \"Success\": \"This vehicle has been successfully recorded.\"", Tap("Confirm"));
            Assert.Equal("No plate on it", Field(VehicleReports(UserOf(me)).Single(), "Notes"));
        }

        // ---- messages ----------------------------------------------------------------------

        /// <summary>From now on: whether the app has changed a bound property of a T view model (shown or opened later) off the main loop.</summary>
        Func<bool> OffMainLoop<T>() where T : class, INotifyPropertyChanged
        {
            // The flag is sticky: once a change runs off the main loop, it stays true.
            var off = false;
            void Watch(Xamarin.Forms.Element element)
            {
                // Only pages bound to T are watched; other elements are just walked through.
                if ((element as Xamarin.Forms.Page)?.BindingContext is T vm)
                    vm.PropertyChanged += (s, e) => off |= !HeadlessPlatform.Loop.IsMainThread;
                // Logical children are walked so that pages held inside navigation or other
                // container pages are reached.
                foreach (var child in ((Xamarin.Forms.IElementController)element).LogicalChildren)
                    Watch(child);
            }
            // A page that later becomes MainPage is walked in the same way; handlers are never
            // removed.
            Phone.App.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "MainPage")
                    Watch(Phone.App.MainPage);
            };
            Watch(Phone.App.MainPage);
            return () => off;
        }

        [Fact]
        public void InboxListsMessagesAndOpeningOneMarksItRead()
        {
            var me = NewAccount();
            var other = UserOf(NewAccount());
            // A random suffix keeps the title unique among messages left by other tests in the
            // shared Store.
            var title = "Stolen drill " + Guid.NewGuid().ToString("N").Substring(0, 6);
            var mail = MailTo(UserOf(me), other, title, "A drill was stolen", 4);
            // The bytes are arbitrary; only the image guid is looked for on screen.
            mail.ImageGuid = Store.SaveImage(new byte[] { 1, 2, 3 });
            mail.Latitude = 52.25m;
            mail.Longitude = -1.5m;
            Home(me);
            var offMainLoop = OffMainLoop<ViewModels.MessagesViewModel>();
            var list = Tap("Messages");
            Shows("item \"" + title + " | ", list);
            Assert.False(offMainLoop(), "the inbox list was set off the main loop");
            var open = Tap(title);
            Shows("label \"A drill was stolen\"", open);
            Shows("label \"" + other.FullName + "\"", open);
            Shows("deviceassetsthumbnail_" + mail.ImageGuid, open);
            lock (Store.Gate)
                Assert.Contains(UserOf(me).Id, mail.ReadBy);
            Shows("Map: 52.25, -1.5", Tap("View location"));
            Tap("Back");
            Hides("A drill was stolen", Screen);
        }

        [Fact]
        public void MessagesCanBeDeletedFromInboxAndSent()
        {
            var me = NewAccount();
            var other = UserOf(NewAccount());
            var received = MailTo(UserOf(me), other, "Hello there", "Plain body");
            var sent = MailTo(other, UserOf(me), "My question", "Sent body");
            Home(me);
            Tap("Messages");
            Tap("Hello there");
            Hides("Hello there", Tap("Delete"));
            var sentList = Tap("Sent");
            Shows("item \"My question | ", sentList);
            Shows("label \"Sent body\"", Tap("My question"));
            Hides("My question", Tap("Delete"));
            lock (Store.Gate)
            {
                // An inbox deletion is kept per recipient in DeletedBy, while a sent deletion sets
                // a single sender flag.
                Assert.Contains(UserOf(me).Id, received.DeletedBy);
                Assert.True(sent.DeletedBySender);
            }
            Tap("Message to support");
            Assert.IsType<MessageSupportPage>(CurrentPage);
        }

        [Fact]
        public void ScrollingInboxAndSentLoadsTheRestOnce()
        {
            var me = NewAccount();
            var other = UserOf(NewAccount());
            // 25 messages each way: the first page shows 20, and one scroll must add the other 5
            // without repeating any.
            for (var i = 1; i <= 25; i++)
            {
                MailTo(UserOf(me), other, "Got " + i.ToString("00"), "Body");
                MailTo(other, UserOf(me), "Note " + i.ToString("00"), "Body");
            }
            Home(me);
            Assert.Equal(20, Rows(Tap("Messages"), "item \"Got ").Length);
            var rows = Rows(Do("scroll"), "item \"Got ");
            Assert.Equal((25, 25), (rows.Length, rows.Distinct().Count()));
            Assert.Equal(20, Rows(Tap("Sent"), "item \"Note ").Length);
            rows = Rows(Do("scroll"), "item \"Note ");
            Assert.Equal((25, 25), (rows.Length, rows.Distinct().Count()));
        }

        [Fact]
        public void FinderMessageShowsTheFinderAndDialsThem()
        {
            var owner = NewAccount();
            var finder = NewAccount();
            // The tool is reported, so it appears on Dodgy Gear for another account to find.
            var tool = Seed(owner, "Makita", 2);
            Home(finder);
            OpenItem(tool.ImageGuid);
            ContactOwner("Sam Finder", "07700900555", "At the market");
            Home(owner);
            Tap("Messages");
            var open = Tap("Someone has seen your tool");
            Shows("label \"Sam Finder\"", open);
            Shows("link \"07700900555\"", open);
            Shows("label \"At the market\"", open);
            Shows("deviceassetsthumbnail_" + tool.ImageGuid, open);
            Shows("PhoneDialer: 07700900555", Tap("07700900555"));
        }

        // ---- Dodgy Gear --------------------------------------------------------------------

        [Fact]
        public void DodgyGearListsOtherUsersLostAndStolenTools()
        {
            var other = NewAccount();
            var stolen = Seed(other, "Makita", 2);
            var lost = Seed(other, "Bosch", 1);
            Home(NewAccount());
            // The watch starts before Dodgy Gear opens, so the first list load is covered.
            var offMainLoop = OffMainLoop<ViewModels.DodgyGearViewModel>();
            var screen = Tap("Dodgy Gear");
            Assert.False(offMainLoop(), "the list was set off the main loop");
            Shows("deviceassetsthumbnail_" + stolen.ImageGuid, screen);
            Shows("deviceassetsthumbnail_" + lost.ImageGuid, screen);
            Shows("label \"Stolen\"", screen);
            Shows("label \"Lost\"", screen);
            // The expected date is the run day in the list's "MMM dd, yyyy" form.
            Shows("Date " + DateTime.Now.ToString("MMM dd, yyyy"), screen);
        }

        [Fact]
        public void ScrollingDodgyGearLoadsTheRestOnce()
        {
            var other = NewAccount();
            // With 105 tools the first page holds 100.
            for (var i = 0; i < 105; i++)
                Seed(other, "Makita", 2);
            Home(NewAccount());
            Assert.Equal(100, Rows(Tap("Dodgy Gear"), "deviceassetsthumbnail_").Length);
            var rows = Rows(Do("scroll"), "deviceassetsthumbnail_");
            int reported;
            // After the scroll the list holds every reported tool in the shared Store, including
            // other tests' tools, so it is compared with that count rather than 105.
            lock (Store.Gate)
                reported = Store.Tools.Count(t => t.IsReported);
            Assert.Equal((reported, reported), (rows.Length, rows.Distinct().Count()));
        }

        [Fact]
        public void DodgyGearSearchesByKeyword()
        {
            var other = NewAccount();
            // A random keyword matches only this tool.
            var word = "Zq" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var match = Seed(other, word, 1);
            var rest = Seed(other, "Makita", 2);
            Home(NewAccount());
            Tap("Dodgy Gear");
            Tap("Search");
            // Searching in lower case shows that the match ignores case.
            Type("Search here", word.ToLowerInvariant());
            var found = Tap("searchIcon");
            Shows(match.ImageGuid, found);
            Hides(rest.ImageGuid, found);
            Type("Search here", "nothing-like-this");
            var none = Tap("searchIcon");
            Hides("item ", none);
            Shows("No results", none);
            // Cancel brings back the full, unfiltered list.
            var back = Tap("Cancel");
            Shows(match.ImageGuid, back);
            Shows(rest.ImageGuid, back);
        }

        [Fact]
        public void DodgyGearSearchesByScannedCode()
        {
            var other = NewAccount();
            // The scan is matched on the serial number, which a seeded tool derives from its maker
            // name.
            var match = Seed(other, "SC" + Guid.NewGuid().ToString("N").Substring(0, 8), 2);
            var rest = Seed(other, "Makita", 2);
            Home(NewAccount());
            Tap("Dodgy Gear");
            // Started after the page opens, this watch covers only the scan's updates.
            var offMainLoop = OffMainLoop<ViewModels.DodgyGearViewModel>();
            Tap("Search");
            Tap("tap area");
            Assert.Equal("ZXingScannerPage", CurrentPage.GetType().Name);
            var found = Do("scan " + match.SerialNumber);
            Assert.IsType<DodgyGear>(CurrentPage);
            Shows(match.ImageGuid, found);
            Hides(rest.ImageGuid, found);
            Assert.False(offMainLoop(), "the scan's results were set off the main loop");
            Tap("tap area");
            var none = Do("scan nothing-like-this");
            Hides("item ", none);
            Shows("No results", none);
        }

        [Fact]
        public void OpeningAnItemShowsItsDetails()
        {
            var tool = Seed(NewAccount(), "Festool", 2);
            Home(NewAccount());
            var details = OpenItem(tool.ImageGuid);
            Assert.IsType<LostDetailsPage>(CurrentPage);
            Shows("entry (Maker) \"Festool\"", details);
            Shows("entry (Model) \"Festool-M\"", details);
            Shows("entry (Serial) \"Festool-S\"", details);
            Shows("entry (Tool type) \"Drill\"", details);
            Shows("deviceassetsthumbnail_" + tool.ImageGuid, details);
        }

        [Fact]
        public void ContactingTheOwnerSendsThemAMessage()
        {
            var owner = NewAccount();
            var finder = NewAccount();
            var tool = Seed(owner, "DeWalt", 2);
            Home(finder);
            OpenItem(tool.ImageGuid);
            Do("location 53.4 -2.2");
            ContactOwner("Pat", "07700900666", "Seen it");
            Assert.IsType<DodgyGear>(CurrentPage);
            lock (Store.Gate)
            {
                var contact = Store.Contacts.Single(c => c.ToolId == tool.Id);
                Assert.Equal(("Pat", "07700900666", "Seen it", 53.4m, -2.2m), (contact.Name, contact.MobileNumber, contact.Note, contact.Latitude, contact.Longitude));
                // The owner is notified by a mail of TypeID 1 whose PrimaryID points at the new
                // contact.
                Assert.Contains(Store.Mails, m => m.ToIds.Contains(UserOf(owner).Id) && m.TypeID == 1 && m.PrimaryID == contact.Id);
            }
        }

        [Fact]
        public void ContactOwnerRulesAndServerRefusal()
        {
            var tool = Seed(NewAccount(), "Ryobi", 2);
            Home(NewAccount());
            OpenItem(tool.ImageGuid);
            Tap("Contact owner");
            Type("Name", "Pat");
            // "07 70" is rejected as a mobile number.
            Type("Mobile", "07 70");
            Shows("alert \"Alert\": \"Please enter a correct mobile number\"", Tap("Send"));
            Answer("OK");
            Type("Name", "");
            Type("Mobile", "07700900777");
            Shows("alert \"Alert\": \"All fields are mandatory.\"", Tap("Send"));
            Answer("OK");
            Assert.IsType<ContactOwner>(CurrentPopup);
            // the owner got the tool back meanwhile
            lock (Store.Gate)
                tool.ReportTypeId = 3;
            Type("Name", "Pat");
            var refused = Tap("Send");
            Shows("alert \"Error\": \"This tool is no longer reported lost or stolen.\"", refused);
            Answer("OK");
            // After the refusal the user is back on the details page, and no contact is saved.
            Assert.IsType<LostDetailsPage>(CurrentPage);
            lock (Store.Gate)
                Assert.DoesNotContain(Store.Contacts, c => c.ToolId == tool.Id);
        }

        // ---- helpers -----------------------------------------------------------------------

        /// <summary>Fills the contact-owner popup with the location shared and sends it.</summary>
        void ContactOwner(string name, string mobile, string note)
        {
            Tap("Contact owner");
            Type("Name", name);
            Type("Mobile", mobile);
            Type("Note", note);
            // The check box shares the phone location with the owner.
            Tap("check box");
            var sent = Tap("Send");
            Shows("alert \"Thank you\"", sent);
            Answer("OK");
        }

        /// <summary>From home: vehicle picture taken, phone at a known place, past the first popup.</summary>
        void StartVehicleReport((string UserName, string Password) account)
        {
            // This is set before home loads, and the DontShowAgainPopup asserted below is expected
            // with this value.
            Preferences.Set("VehiclePopup", true);
            Home(account);
            Do("photo " + Picture("car"));
            Do("location 51.5 -0.1");
            Tap("Suspicious vehicle");
            Assert.IsType<DontShowAgainPopup>(CurrentPopup);
            Tap("Continue");
        }

        /// <summary>
        /// Reports are matched by reading UserId through reflection.
        /// </summary>
        static object[] VehicleReports(User user)
        {
            lock (Store.Gate)
                return Store.VehicleReports.Where(r => (int)Field(r, "UserId") == user.Id).ToArray();
        }

        /// <summary>The screen's lines holding the marker, from the marker on (without their numbers).</summary>
        static string[] Rows(string screen, string marker) => screen.Split('\n').Where(l => l.Contains(marker)).Select(l => l.Substring(l.IndexOf(marker))).ToArray();

        static void Shows(string text, string screen) => Assert.True(screen.Contains(text), $"no \"{text}\" on the screen:\n{screen}");

        static void Hides(string text, string screen) => Assert.False(screen.Contains(text), $"\"{text}\" still on the screen:\n{screen}");

        /// <summary>
        /// GetProperty gives null for an unknown name, so a mistyped field name fails with a
        /// NullReferenceException.
        /// </summary>
        static object Field(object record, string name) => record.GetType().GetProperty(name).GetValue(record);
    }
}

/*
 * Drives the app end to end through the account, payment, support, help and settings screens, and
 * checks both what the screen shows and what the server's Store holds. Each test starts from
 * NewAccount and Home, then moves on by Tap, Type, Answer and Do. These return the screen as text
 * lines such as label "…", button "…" or alert "…": "…", which the assertions match literally.
 * Where a test changes Store directly, or ends a user's sessions, it does so under lock
 * (Store.Gate). The private helpers at the end walk the menus in the order needed to reach My
 * account, the package list and the support form.
 */
using System.IO;
using System.Linq;
using Backend;
using Plugin.InAppBilling;
using ToolRegister.Resources;
using ToolRegister.ViewModels;
using ToolRegister.Views;
using Xamarin.Essentials;
using Xunit;

namespace ToolRegister.Tests
{
    public class AccountTests : AppTest
    {
        [Fact]
        public void MyAccountShowsTheProfileAndThePlan()
        {
            var account = NewAccount();
            var screen = OpenMyAccount(account);
            Assert.Equal(AppResources.MyAccount, CurrentPage.Title);
            var user = UserOf(account);
            // Each profile field of a fresh account must be on screen: the full name (first name
            // Test plus the stored last name), user name, e-mail, the +44 dialling code with the
            // mobile number, post code AB1 2CD and the country.
            foreach (var shown in new[] { "Test " + user.LName, account.UserName, user.Email, "+44", user.MobileNumber, "AB1 2CD", "United Kingdom" })
                Assert.Contains($"label \"{shown}\"", screen);
            // The plan label keeps a trailing space after the plan name ("Free "), and 3 stands
            // where the paid test later sees its 500-tool allowance.
            Assert.Contains("label \"Free \"", screen);
            Assert.Contains("label \"3\"", screen);
            Assert.Contains($"button \"{AppResources.UpdateSubscription}\"", screen);
        }

        [Fact]
        public void EditedProfileIsSavedWithTheNewCountry()
        {
            var account = NewAccount();
            OpenMyAccount(account);
            // The verbatim string is passed as its literal characters, backslash included; tapping
            // that element opens the profile for editing, which the Type calls that follow rely
            // on.
            Tap(@"\uf044");
            Type("First name", "anna");
            Type("Address", "1 high street");
            Type("Email", "ivy.lee." + account.UserName + "@example.com");
            Tap("tap area \"United Kingdom\"");
            // Typing "fra" must filter the country list so that Ireland is gone before France is
            // picked.
            Type(AppResources.SearchCountry, "fra");
            Assert.DoesNotContain("Ireland", Screen);
            Tap("link \"France\"");
            // A valid save leaves no dialog open and stores names and address in title case
            // ("anna" becomes Anna, "1 high street" becomes 1 High Street); France is saved as
            // CountryId 3 and shown with +33.
            var screen = Tap(AppResources.Save);
            Assert.Null(Host.HeadlessPlatform.TopDialog);
            Assert.Contains("label \"Anna " + UserOf(account).LName + "\"", screen);
            Assert.Contains("label \"1 High Street\"", screen);
            Assert.Contains("label \"+33\"", screen);
            var user = UserOf(account);
            Assert.Equal(("Anna", "1 High Street", 3, "ivy.lee." + account.UserName + "@example.com"), (user.FName, user.Address, user.CountryId, user.Email));
            // The new full name also reaches Settings.FullName, with the last name unchanged.
            Assert.Equal("Anna " + user.LName, Helpers.Settings.FullName);
        }

        [Fact]
        public void ProfileIsNotSavedUntilTheFieldsAreValid()
        {
            var account = NewAccount();
            OpenMyAccount(account);
            Tap(@"\uf044");
            // First round: an empty last name, an e-mail with nothing after the @ and a hyphenated
            // post code must each add their own message to one error alert.
            Type("Last name", "");
            Type("Email", "abc@");
            Type("Post code", "ab1-2cd");
            var screen = Tap(AppResources.Save);
            Assert.Contains($"alert \"{AppResources.Error}\"", screen);
            foreach (var message in new[] { AppResources.enterlastname, AppResources.entervalidemail, AppResources.Pleaseentervalidpincode })
                Assert.Contains(message, screen);
            Answer("OK");
            // Second round empties the other required fields. The last name is still empty from
            // the first round, but only these three messages are checked.
            Type("First name", "");
            Type("Email", "");
            Type("Post code", "");
            screen = Tap(AppResources.Save);
            foreach (var message in new[] { AppResources.enterfirstname, AppResources.enteremail, AppResources.enterpostcode })
                Assert.Contains(message, screen);
            Answer("OK");
            // Neither rejected attempt saved anything, so the first name and post code are still
            // the fresh account's.
            var user = UserOf(account);
            Assert.Equal(("Test", "AB1 2CD"), (user.FName, user.PostCode));
        }

        [Fact]
        public void CountrySearchWorksAfterMyAccountOpenedOffline()
        {
            Home(NewAccount());
            Tap("My account");
            // Only the second My account tap, the one that loads the page, runs while the server
            // is down; Answer then dismisses the alert that this brings.
            using (ServerDown())
                Tap("My account");
            Answer("OK");
            Tap(@"\uf044");
            Tap("tap area");
            var screen = Type(AppResources.SearchCountry, "fra");
            // After the offline open, the screen after typing into the country search must have no
            // "! type" line.
            Assert.DoesNotContain("! type", screen);
        }

        [Fact]
        public void ProfileSaveRefusedByTheServerShowsWhy()
        {
            // The other account is made first only so that its e-mail is already taken when the
            // second account tries to use it.
            var other = UserOf(NewAccount());
            var account = NewAccount();
            OpenMyAccount(account);
            Tap(@"\uf044");
            Type("Email", other.Email);
            var screen = Tap(AppResources.Save);
            // The server's refusal text appears verbatim in the error alert, and the stored e-mail
            // is left as it was.
            Assert.Contains($"alert \"{AppResources.Error}\": \"Another account already uses this e-mail address.\"", screen);
            Assert.NotEqual(other.Email, UserOf(account).Email);
        }

        [Fact]
        public void DeleteAccountAsksFirstThenRemovesIt()
        {
            var account = NewAccount();
            OpenMyAccount(account);
            // Delete first opens a ConfirmPopup. No must close it and keep the user, and only a
            // second Delete followed by Yes removes the account.
            Tap(AppResources.Delete);
            Assert.IsType<Popups.ConfirmPopup>(CurrentPopup);
            Tap("button \"" + AppResources.No + "\"");
            Assert.Null(CurrentPopup);
            Assert.NotNull(UserOf(account));
            Tap(AppResources.Delete);
            var screen = Tap("button \"" + AppResources.Yes + "\"");
            Assert.Contains($"alert \"{AppResources.Success}\": \"Your account is deleted successfully.\"", screen);
            Answer("OK");
            Assert.IsType<MainPage>(CurrentPage);
            Assert.Null(UserOf(account));
        }

        [Fact]
        public void DeleteAccountRefusedByTheServerShowsWhy()
        {
            var account = NewAccount();
            OpenMyAccount(account);
            // Sessions end after the page has loaded, so only the delete call meets the expired
            // session.
            EndSessions(account);
            Tap(AppResources.Delete);
            var screen = Tap("button \"" + AppResources.Yes + "\"");
            Assert.Contains($"alert \"{AppResources.Error}\": \"Your session has expired. Please log in again.\"", screen);
            Answer("OK");
            // A refused delete stays on SubscriptionPage and keeps the user, whereas a refused
            // payment returns to MainPage.
            Assert.IsType<SubscriptionPage>(CurrentPage);
            Assert.NotNull(UserOf(account));
        }

        [Fact]
        public void UnpaidStoreBuysNothing()
        {
            var account = NewAccount();
            OpenPackages(account);
            // Without CrossInAppBilling.AllowNextPurchase the purchase fails. The test expects a
            // Somethingwentwrong alert, no "-- loading" line once that alert is answered, package
            // 1 still stored and no finished payment for this user.
            var screen = TapButton("Pay with Google");
            Assert.Contains($"alert \"{AppResources.Alert}\": \"{AppResources.Somethingwentwrong}\"", screen);
            screen = Answer("OK");
            Assert.DoesNotContain("-- loading", screen);
            Assert.DoesNotContain(AppResources.PaymentSuccessful, screen);
            var user = UserOf(account);
            Assert.Equal(1, user.PackageId);
            lock (Store.Gate)
                Assert.DoesNotContain(Store.Payments, p => p.UserId == user.Id && p.Done);
        }

        [Fact]
        public void PaidPackageRaisesTheToolAllowance()
        {
            var account = NewAccount();
            OpenPackages(account);
            // AllowNextPurchase lets one purchase through. The "Pay with Google" button picked
            // with argument 1 buys the package priced £19.99 in OpenPackages, which is shown as
            // Commercial.
            CrossInAppBilling.AllowNextPurchase();
            var screen = TapButton("Pay with Google", 1);
            Assert.Contains($"label \"{AppResources.PaymentSuccessful}\"", screen);
            Assert.Contains("label \"Commercial\"", screen);
            Assert.Contains("label \"£19.99\"", screen);
            // The allowance of 500 is shown and also stored in the TotalTools preference, and the
            // user is saved on package 3 with the price paid.
            Assert.Contains("label \"Total tools: 500\"", screen);
            Assert.Equal(500, Preferences.Get("TotalTools", 0));
            var user = UserOf(account);
            Assert.Equal((3, "£19.99"), (user.PackageId, user.PaidAmount));
            // Done returns to HomePage. Reopening My account then shows the new plan and
            // allowance, without Update subscription.
            Tap(AppResources.Done);
            Assert.IsType<HomePage>(CurrentPage);
            Tap("My account");
            screen = Tap("My account");
            Assert.Contains("label \"Commercial \"", screen);
            Assert.Contains("label \"500\"", screen);
            Assert.DoesNotContain(AppResources.UpdateSubscription, screen);
        }

        [Fact]
        public void PackagesAlreadyOwnedAreDimmed()
        {
            var account = NewAccount();
            // The stored user is moved to package 2 under the gate before the list opens, so the
            // page loads for an account that already owns a package.
            lock (Store.Gate)
                UserOf(account).PackageId = 2;
            OpenPackages(account);
            var packages = ViewModel<PaymentPageViewModel>().PaymentList;
            // With package 2 owned, the first listed package keeps IsVisible true and the second
            // gets false.
            Assert.Equal(new[] { true, false }, packages.Select(p => p.IsVisible));
        }

        [Fact]
        public void PaymentWithAnEndedSessionGoesBackToLogin()
        {
            var account = NewAccount();
            OpenPackages(account);
            // Sessions end once the list is open, so only the payment meets the expired session;
            // the app falls back to MainPage and the package stays 1.
            EndSessions(account);
            var screen = TapButton("Pay with Google");
            Assert.Contains("Your session has expired. Please log in again.", screen);
            Answer("OK");
            Assert.IsType<MainPage>(CurrentPage);
            Assert.Equal(1, UserOf(account).PackageId);
        }

        [Fact]
        public void FeedbackIsSentOnlyWithText()
        {
            Home(NewAccount());
            Do("menu");
            Tap(AppResources.SendFeedback);
            Assert.IsType<FeedbackPage>(CurrentPage);
            int before;
            // The feedback count is read under the gate before sending, so the later check proves
            // that exactly one entry was added.
            lock (Store.Gate)
                before = Store.Feedback.Count;
            // Sending with no text only shows the PleaseEnterFeedback label and adds nothing. The
            // typed text is sent with a capital first letter: "great app" reaches the Outbox as
            // "Great app".
            var screen = TapButton(AppResources.Send);
            Assert.Contains($"label \"{AppResources.PleaseEnterFeedback}\"", screen);
            Type(AppResources.EnterFeedback, "great app");
            screen = TapButton(AppResources.Send);
            Assert.Contains($"alert \"{AppResources.MessageSent}\": \"{AppResources.Thanksforyourvaluablefeedback}\"", screen);
            Answer("OK");
            Assert.IsType<HomePage>(CurrentPage);
            lock (Store.Gate)
                Assert.Equal(before + 1, Store.Feedback.Count);
            lock (Store.Gate)
                Assert.Contains(Store.Outbox, l => l.Body == "Great app");
        }

        [Fact]
        public void SupportMessageNeedsSubjectAndDescription()
        {
            var account = NewAccount();
            OpenSupport(account);
            // Send checks the subject before the description. With neither filled, only
            // PleaseSelectSubject shows; once a subject is chosen, Pleaseenterdescription shows.
            var screen = TapButton(AppResources.Send);
            Assert.Contains($"label \"{AppResources.PleaseSelectSubject}\"", screen);
            Tap(AppResources.SelectSubject);
            Assert.IsType<Popups.MessageListPopup>(CurrentPopup);
            Tap("item \"Feed-back\"");
            screen = TapButton(AppResources.Send);
            Assert.Contains($"label \"{AppResources.Pleaseenterdescription}\"", screen);
            // A four-byte temporary file is handed to the phone with the photo command and
            // attached by TakePicture; the mail body reports it as "Screenshot: 4 bytes".
            var photo = Path.GetTempFileName();
            File.WriteAllBytes(photo, new byte[] { 1, 2, 3, 4 });
            Do("photo " + photo);
            TapButton(AppResources.TakePicture);
            Type(AppResources.Description, "The app crashes");
            screen = TapButton(AppResources.Send);
            Assert.IsType<Popups.AlertPop_Up>(CurrentPopup);
            Assert.Contains(AppResources.ThankYouSupport, screen);
            TapButton(AppResources.OK);
            Assert.IsType<HomePage>(CurrentPage);
            lock (Store.Gate)
                Assert.Contains(Store.Outbox, l => l.Subject == $"Feed-back from {account.UserName} (Android)" && l.Body == "The app crashes\nScreenshot: 4 bytes");
        }

        [Fact]
        public void SupportMessageRefusedByTheServerShowsWhy()
        {
            var account = NewAccount();
            OpenSupport(account);
            Tap(AppResources.SelectSubject);
            Tap("item \"Issue\"");
            Type(AppResources.Description, "The app crashes");
            // Sessions end after the form is filled, so only Send meets the expired session. The
            // message appears in an AlertPop_Up and the user stays on the support page.
            EndSessions(account);
            var screen = TapButton(AppResources.Send);
            Assert.IsType<Popups.AlertPop_Up>(CurrentPopup);
            Assert.Contains("Your session has expired. Please log in again.", screen);
            Assert.IsType<MessageSupportPage>(CurrentPage);
        }

        [Fact]
        public void ReferralPageOpensTheReferralLink()
        {
            var account = NewAccount();
            Home(account);
            var screen = Tap(AppResources.Referral);
            Assert.IsType<ReferralPage>(CurrentPage);
            var id = UserOf(account).Id;
            // The referral web view loads from the test server, with first name Test, AppName=5,
            // the user's id and Lang=en in the query.
            Assert.Contains($"web \"{TestServer.Url}dornetor/Home/TackReferal?FName=Test&AppName=5&UserID={id}&Lang=en\"", screen);
        }

        [Fact]
        public void HelpVideoAndGuideOpenTheirPages()
        {
            Home(NewAccount());
            var screen = Tap(AppResources.Howtouse);
            Assert.IsType<VideoPage>(CurrentPage);
            Assert.Contains($"web \"{TestServer.Url}dornetor/home/HowToVideoToolRegister\"", screen);
            Do("menu");
            Tap(AppResources.AccountAndSettings);
            screen = Tap(AppResources.Help);
            Assert.IsType<HelpPage>(CurrentPage);
            // The guide address is matched only up to "&v=", so the value after v= is not checked;
            // Roleid comes from the app's settings.
            Assert.Contains($"web \"{TestServer.Url}uwatch/Home/userguideapp?Roleid={Helpers.Settings.RoleID}&IsInDarkMode=false&v=", screen);
            // without the WEB_URL setting the video is on the app's own host
            System.Environment.SetEnvironmentVariable("WEB_URL", null);
            // The finally block restores WEB_URL to the test server even if the tap throws, so
            // later tests still reach the test server.
            try
            {
                Do("menu");
                screen = Tap(AppResources.Howtouse);
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("WEB_URL", TestServer.Url);
            }
            Assert.Contains("web \"https://uat.dornetor.co.uk/dornetor/home/HowToVideoToolRegister\"", screen);
        }

        [Fact]
        public void ActiveDevicesLogOutAnotherPhoneThenThisOne()
        {
            var account = NewAccount();
            Home(account);
            var user = UserOf(account);
            // A second device for the same user is put straight into Store with its own session.
            // Its PhoneModel is empty, and the list is expected to show that device as Unknown.
            var other = new Device { UserId = user.Id, Session = "other-phone", PhoneModel = "", SerialNo = "other" };
            lock (Store.Gate)
            {
                other.Id = Store.NextId();
                Store.Devices.Add(other);
                Store.Sessions[other.Session] = user.Id;
            }
            Tap("My account");
            var screen = Tap(AppResources.ActiveDevice);
            Assert.Contains($"item \"{AppResources.Unknown} | {AppResources.Logout}\"", screen);
            Assert.Contains($" | {AppResources.CurrentDevice} | {AppResources.Logout}\"", screen);
            var row = $"item \"{AppResources.Unknown} | {AppResources.Logout}\"";
            // LogOutOther skips the items before the Unknown row, takes the first Logout button
            // after it and taps that button by its number.
            string LogOutOther() => Do("tap " + Phone.Screen.Items.SkipWhile(i => i.Text != row).First(i => i.Text == $"button \"{AppResources.Logout}\"").Number);
            // With the server down, the logout gives an alert and the row is still listed after
            // answering it. The second try removes both the device and its session from Store.
            using (ServerDown())
                screen = LogOutOther();
            Assert.Contains($"alert \"{AppResources.Alert}\"", screen);
            Assert.Contains(row, Answer("OK"));
            screen = LogOutOther();
            Assert.DoesNotContain(AppResources.Unknown, screen);
            lock (Store.Gate)
            {
                Assert.DoesNotContain(other, Store.Devices);
                Assert.False(Store.Sessions.ContainsKey(other.Session));
            }
            // The page's own Logout button signs this phone out: MainPage opens with the user name
            // kept in its entry and the UserID preference set to 0.
            screen = TapButton(AppResources.Logout);
            Assert.IsType<MainPage>(CurrentPage);
            Assert.Contains($"entry (Username) \"{account.UserName}\"", screen);
            Assert.Equal(0, Preferences.Get("UserID", -1));
        }

        [Fact]
        public void RotationIsChosenInSettings()
        {
            // Rotation is set to "0" before the app starts, so the row has a known value. Cancel
            // must keep it at 0, while choosing 270 both shows it and saves it.
            Preferences.Set("Rotation", "0");
            Home(NewAccount());
            Tap("My account");
            Tap(AppResources.RotatePicture);
            var screen = Answer(AppResources.Cancel);
            Assert.Contains("\"" + AppResources.RotatePicture + " | 0\"", screen);
            Tap(AppResources.RotatePicture);
            screen = Answer("270");
            Assert.Contains("\"" + AppResources.RotatePicture + " | 270\"", screen);
            Assert.Equal("270", Preferences.Get("Rotation", ""));
        }

        [Fact]
        public void LanguageIsChangedInSettings()
        {
            Home(NewAccount());
            Tap("My account");
            Tap(AppResources.Change_Language);
            Assert.IsType<Popups.ChangeLanguage>(CurrentPopup);
            // Choosing Welsh returns to HomePage and saves the code cy. AppResources then yields a
            // title different from the English "Home".
            Tap("Welsh");
            Assert.IsType<HomePage>(CurrentPage);
            Assert.Equal("cy", Preferences.Get("CountryCode", ""));
            Assert.Equal(AppResources.Home, CurrentPage.Title);
            Assert.NotEqual("Home", CurrentPage.Title);
        }

        /// <summary>
        /// Returns the screen from the second My account tap, after which the current page must be
        /// SubscriptionPage.
        /// </summary>
        string OpenMyAccount((string UserName, string Password) account)
        {
            Home(account);
            Tap("My account");
            var screen = Tap("My account");
            Assert.IsType<SubscriptionPage>(CurrentPage);
            return screen;
        }

        void OpenPackages((string UserName, string Password) account)
        {
            // The store prices for both product ids are set before the package list opens, so the
            // list, and the paid test's £19.99, show these values.
            CrossInAppBilling.Prices["tradesmannew"] = "£4.99";
            CrossInAppBilling.Prices["commercialnew"] = "£19.99";
            OpenMyAccount(account);
            Tap(AppResources.UpdateSubscription);
            Assert.IsType<PaymentPage>(CurrentPage);
        }

        void OpenSupport((string UserName, string Password) account)
        {
            Home(account);
            // The support form is reached through the Messages button and then MessageToSupport.
            Tap("button \"" + AppResources.Messages + "\"");
            Tap(AppResources.MessageToSupport);
            Assert.IsType<MessageSupportPage>(CurrentPage);
        }

        // The server forgets the user's sessions, as when they expire.
        static void EndSessions((string UserName, string Password) account)
        {
            // The keys are copied with ToList before any are removed, because removing from a
            // Dictionary while enumerating it throws.
            lock (Store.Gate)
                foreach (var key in Store.Sessions.Where(s => s.Value == UserOf(account).Id).Select(s => s.Key).ToList())
                    Store.Sessions.Remove(key);
        }
    }
}

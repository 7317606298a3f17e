/*
 * Exercises sign-in, sign-up, password reset and push messages end to end: each test starts the
 * app through AppTest's Phone, drives it by the text on screen, and checks both the page reached
 * and the backend Store the app talked to. Preferences, the Store and the push plugin are shared
 * by every test in the process, so tests make fresh accounts or unique e-mails and put back any
 * shared value they change in a finally or using block. Tests must run one at a time, which the
 * assembly attribute in AppTest ensures.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Backend;
using Plugin.FirebasePushNotification;
using ToolRegister.Resources;
using ToolRegister.Views;
using Xamarin.Essentials;
using Xunit;

namespace ToolRegister.Tests
{
    /// <summary>
    /// Each test builds its own account through NewAccount, because the Store keeps the users of
    /// earlier tests.
    /// </summary>
    public class AuthTests : AppTest
    {
        [Fact]
        public void LogInOpensHomeAndRegistersThePhone()
        {
            // The welcome alert is marked as already shown so the login lands straight on
            // HomePage.
            var account = NewAccount();
            Preferences.Set("MessagePopup", true);
            LogIn(account);
            var user = UserOf(account);
            Assert.IsType<HomePage>(CurrentPage);
            Assert.Equal(user.Id, Preferences.Get("UserID", 0));
            // Last matching device is the one this login registered, since earlier logins of the
            // same user may have left older rows.
            var device = Store.Devices.Last(d => d.UserId == user.Id);
            Assert.Equal(Host.Phone.Serial(), device.SerialNo);
            // TokenIDx is where the app keeps the Id of its device row, which later logins compare
            // against.
            Assert.Equal(device.Id, Preferences.Get("TokenIDx", 0));
            // The password must not have reached preferences.json, even though the login just used
            // it.
            NotInPreferences(account.Password);
        }

        [Fact]
        public void LogInWithoutTheServerSaysSo()
        {
            var account = NewAccount();
            Start();
            Type("Username", account.UserName);
            Type("Password", account.Password);
            string screen;
            // The using block restores API_URL on dispose, even if Tap throws; the screen is read
            // inside so it shows the failed attempt.
            using (ServerDown())
                screen = Tap("Login");
            Assert.IsType<MainPage>(CurrentPage);
            // An alert must be shown and the loading indicator must be gone, so the failure
            // neither hangs nor passes silently.
            Assert.Contains("-- alert", screen);
            Assert.DoesNotContain("-- loading", screen);
        }

        [Theory]
        [InlineData("", "Username and password are mandatory")]
        [InlineData("Wrong#1", "The user name or password is incorrect.")]
        public void LogInRefusesAMissingOrWrongPassword(string password, string message)
        {
            var account = NewAccount();
            // The real user name is paired with an empty or wrong password, so only the password
            // decides the message.
            var screen = LogIn((account.UserName, password));
            Assert.IsType<MainPage>(CurrentPage);
            Assert.Contains(message, screen);
            // UserID stays at the 0 that Start stored, so nothing remembers a user after a refused
            // login.
            Assert.Equal(0, Preferences.Get("UserID", 0));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OneTimeLoginSignsTheRememberedUserInAgain(bool passwordStillValid)
        {
            var account = NewAccount();
            Preferences.Set("MessagePopup", true);
            // An empty MailID keeps a pending message from turning the restart into the Messages
            // page.
            Preferences.Set("MailID", "");
            LogIn(account);
            var user = UserOf(account);
            // Changing the password in the Store after login makes the remembered session stale
            // without the phone knowing.
            if (!passwordStillValid)
                user.Password = "Changed#1";
            var device = Store.Devices.Last(d => d.UserId == user.Id).Id;
            // A non-zero userId makes Start take the remembered-user path instead of the login
            // page.
            Start(user.Id);
            if (passwordStillValid)
            {
                Assert.IsType<HomePage>(CurrentPage);
                // A successful silent login registers the phone again, so the latest device row
                // has a new Id; a refused one adds no row.
                Assert.NotEqual(device, Store.Devices.Last(d => d.UserId == user.Id).Id);
            }
            else
            {
                Assert.IsType<MainPage>(CurrentPage);
                Assert.Equal(device, Store.Devices.Last(d => d.UserId == user.Id).Id);
            }
        }

        [Fact]
        public void OneTimeLoginFallsBackToLoginWhenTheNetworkDrops()
        {
            // AppVersion lives in the shared Store, so the original Latest is saved and put back
            // in finally for later tests.
            var versions = Store.Seed.AppVersion;
            var latest = versions.Latest;
            // A Latest far above any real version makes the app offer an optional update, which is
            // declined below while the server is down.
            versions.Latest = "999.0";
            try
            {
                var account = NewAccount();
                LogIn(account);
                Start(UserOf(account).Id);
                string screen;
                using (ServerDown())
                    screen = Answer(AppResources.No);
                // The screen must not report a crash; the app should fall back to the login page
                // instead.
                Assert.DoesNotContain("! the app failed", screen);
                Assert.IsType<MainPage>(CurrentPage);
            }
            finally
            {
                versions.Latest = latest;
            }
        }

        [Fact]
        public void OneTimeLoginStopsAtARequiredUpdate()
        {
            var versions = Store.Seed.AppVersion;
            var (latest, required) = (versions.Latest, versions.Required);
            // With Required raised too, the update can't be skipped, so OneTimeLogin stays with
            // IsUpdate set and no login happens.
            versions.Required = versions.Latest = "999.0";
            try
            {
                var account = NewAccount();
                LogIn(account);
                var screen = Start(UserOf(account).Id);
                Assert.IsType<OneTimeLogin>(CurrentPage);
                Assert.True(ViewModel<ViewModels.OneTimeLoginViewModel>().IsUpdate);
                Assert.Contains(AppResources.UpdateNow, screen);
            }
            finally
            {
                versions.Required = required;
                versions.Latest = latest;
            }
        }

        [Fact]
        public void SignUpCreatesTheAccountAndFillsInTheUserName()
        {
            // A Guid in the address keeps the e-mail unique across runs against the same Store.
            var email = $"new{Guid.NewGuid():N}@example.com";
            var before = CultureInfo.CurrentCulture;
            // a phone whose month names are not English, with another calendar
            CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
            string screen;
            try
            {
                // The culture is put back in finally so a failed sign-up can't leave later tests
                // with ar-SA.
                screen = SignUp(email);
            }
            finally
            {
                CultureInfo.CurrentCulture = before;
            }
            Assert.Contains("Thank you for registering.", screen);
            var user = Store.Users.Single(u => u.Email == email);
            // The lowercase names typed come back capitalised, and the date typed as 05011990 in
            // ddMMyyyy is stored as 05-Jan-1990.
            Assert.Equal(("Ann", "Smith", "05-Jan-1990", 1, 2, "07700900123"), (user.FName, user.LName, user.strDOB, user.CountryId, user.OccupationID.Value, user.MobileNumber));
            Assert.Equal(29, user.HeardFrom);
            // The generated password reaches the user only through the mail in the Outbox.
            Assert.Contains(user.Password, Store.Outbox.Last(l => l.To == email).Body);
            screen = Answer("OK");
            Assert.IsType<MainPage>(CurrentPage);
            // After OK the new user name is already filled into the login page's Username entry.
            Assert.Contains($"entry (Username) \"{user.UserName}\"", screen);
        }

        [Fact]
        public void SignUpWithAKnownEmailOffersToGoBackToLogin()
        {
            var email = $"twice{Guid.NewGuid():N}@example.com";
            SignUp(email);
            Answer("OK");
            var screen = SignUp(email);
            Assert.Contains("An account with this e-mail address already exists.", screen);
            // Single proves the second attempt added no user for the same e-mail.
            Assert.Single(Store.Users, u => u.Email == email);
            Answer(AppResources.Continue);
            Assert.IsType<MainPage>(CurrentPage);
        }

        [Fact]
        public void SignUpShowsWhatIsMissingAndChecksTheDate()
        {
            Start();
            Tap("Sign up");
            // The user count is taken first so the end can show no invalid form created an
            // account.
            var users = Store.Users.Count;
            var screen = TapButton("Continue");
            Assert.IsType<PrismContentPage1>(CurrentPage);
            Assert.Contains("Please enter your first name", screen);
            Assert.Contains("Please enter your last name", screen);
            Assert.Contains("Please enter Post Code", screen);
            Assert.Contains("Please enter Mobile number", screen);
            Assert.Contains(AppResources.PleaseEnterEmail, screen);
            // In ddMMyyyy, 05131990 asks for month 13, so the date itself is invalid.
            Assert.Contains(AppResources.DateOfBirthIsIncorrect, Type("DOB", "05131990"));
            // Tomorrow, written as ddMMyyyy, is a real date but in the future.
            Assert.Contains(AppResources.PleaseEnterPastDate, Type("DOB", DateTime.Today.AddDays(1).ToString("ddMMyyyy")));
            Assert.Equal(users, Store.Users.Count);
        }

        [Fact]
        public void ForgottenPasswordIsResetWithTheMailedCode()
        {
            var account = NewAccount();
            Start();
            Type("Username", account.UserName);
            var screen = Tap("Forgot username");
            Assert.IsType<ForgetPassword>(CurrentPage);
            // The name typed on the login page is carried over to the forgotten-password page.
            Assert.Contains($"\"{account.UserName}\"", screen);
            screen = TapButton(AppResources.SendVerificationCode);
            Assert.IsType<ForgetPasswordVeryficationPage>(CurrentPage);
            Assert.Contains($"entry (Username) \"{account.UserName}\"", screen);
            Type("Verification code", MailedCode(account.UserName));
            TapButton(AppResources.RESETPASSWORD);
            Assert.IsType<CreatePassword>(CurrentPage);
            screen = SetNewPassword("Brandnew#42");
            Assert.IsType<MainPage>(CurrentPage);
            Assert.Contains($"entry (Username) \"{account.UserName}\"", screen);
            // The new password is also placed in the login page's view model, ready for the next
            // login.
            Assert.Equal("Brandnew#42", ViewModel<ViewModels.MainPageViewModel>().PassWord);
            Assert.Equal("Brandnew#42", UserOf(account).Password);
        }

        [Fact]
        public void ForgottenPasswordIsResetForAnEMailWithAPlus()
        {
            var account = NewAccount();
            var user = UserOf(account);
            user.Email = $"a+{user.Id % 1000}@x.io";
            Start();
            Tap("Forgot username");
            Type("Username", user.Email);
            TapButton(AppResources.SendVerificationCode);
            Assert.IsType<ForgetPasswordVeryficationPage>(CurrentPage);
            Type("Username", user.Email);
            // The code is still found by user name, because MailedCode searches the mail body for
            // it.
            Type("Verification code", MailedCode(account.UserName));
            TapButton(AppResources.RESETPASSWORD);
            Assert.IsType<CreatePassword>(CurrentPage);
            SetNewPassword("Brandnew#42");
            Assert.Equal("Brandnew#42", user.Password);
        }

        [Fact]
        public void ForgottenPasswordOpensTheCodePageForAnExistingCode()
        {
            // RemenberMe is set back to true in finally, so later tests in this process see true.
            Preferences.Set("RemenberMe", false);
            try
            {
                Start();
                Tap("Forgot username");
                TapButton(AppResources.Clickheretoenterverificationcode);
                Assert.IsType<ForgetPasswordVeryficationPage>(CurrentPage);
            }
            finally
            {
                Preferences.Set("RemenberMe", true);
            }
        }

        [Fact]
        public void ForgottenPasswordTellsWhatIsWrong()
        {
            var account = NewAccount();
            Start();
            Tap("Forgot username");
            Type("Username", "");
            Assert.Contains(AppResources.UsernameEmailisrequired, TapButton(AppResources.SendVerificationCode));
            Answer("OK");
            Type("Username", "nobody");
            Assert.Contains(AppResources.PleasecheckyourUsernameEmail, TapButton(AppResources.SendVerificationCode));
            Answer("OK");
            Assert.IsType<ForgetPassword>(CurrentPage);
            Type("Username", account.UserName);
            TapButton(AppResources.SendVerificationCode);
            Assert.Contains(AppResources.Please_Enter_VCode, TapButton(AppResources.RESETPASSWORD));
            Answer("OK");
            // The typed code always differs from the mailed one: if the mailed code is 000000 the
            // test types 111111, otherwise 000000.
            Type("Verification code", "000000" == MailedCode(account.UserName) ? "111111" : "000000");
            Assert.Contains("The verification code is not correct or has expired.", TapButton(AppResources.RESETPASSWORD));
            Answer("OK");
            Assert.IsType<ForgetPasswordVeryficationPage>(CurrentPage);
        }

        [Fact]
        public void FirstLoginAsksForANewPasswordAndChecksIt()
        {
            var account = NewAccount();
            var user = UserOf(account);
            // A cleared IsPasswordChanged sends the first login to CreatePassword instead of home.
            user.IsPasswordChanged = false;
            LogIn(account);
            Assert.IsType<CreatePassword>(CurrentPage);
            Assert.Contains(AppResources.YourPasswordIsWeakPleaseEnterStrongPassword, SetNewPassword("password"));
            Assert.Contains(AppResources.ConfirmpasswordnotmatchedPleaseretry, SetNewPassword("Brandnew#42", "Brandnew#43"));
            Answer("OK");
            // The weak and mismatched attempts must leave the flag unset on the server.
            Assert.False(user.IsPasswordChanged);
            // Set before the successful change so the Login tap below reaches HomePage without the
            // welcome alert.
            Preferences.Set("MessagePopup", true);
            SetNewPassword("Brandnew#42");
            Assert.IsType<MainPage>(CurrentPage);
            Assert.True(user.IsPasswordChanged);
            Assert.Equal("Brandnew#42", user.Password);
            TapButton("Login");
            Assert.IsType<HomePage>(CurrentPage);
            NotInPreferences("Brandnew#42");
        }

        [Fact]
        public void ChangePasswordWhileLoggedIn()
        {
            var account = NewAccount();
            OpenChangePassword(account);
            Type("Current password", account.Password);
            Type("New password", "Brandnew#42");
            Type("Confirm password", "Brandnew#42");
            var screen = TapButton(AppResources.Save);
            Assert.Contains(AppResources.Yourpasswordhasbeenchangedsuccessfully, screen);
            Assert.Equal("Brandnew#42", UserOf(account).Password);
            NotInPreferences("Brandnew#42");
            screen = Answer("OK");
            Assert.IsType<MainPage>(CurrentPage);
            Assert.Contains($"entry (Username) \"{account.UserName}\"", screen);
            Assert.Equal("Brandnew#42", ViewModel<ViewModels.MainPageViewModel>().PassWord);
            // forgotten at once: the reset ends on the new login page, no page left from before
            Tap("Forgot username");
            TapButton(AppResources.SendVerificationCode);
            Type("Verification code", MailedCode(account.UserName));
            TapButton(AppResources.RESETPASSWORD);
            SetNewPassword("Brandnew#43");
            Assert.IsType<MainPage>(CurrentPage);
        }

        [Fact]
        public void ChangePasswordChecksTheFields()
        {
            var account = NewAccount();
            OpenChangePassword(account);
            var screen = TapButton(AppResources.Save);
            // An empty save reports all three missing fields at once, not one per tap.
            Assert.Contains(AppResources.Currentpassworempty, screen);
            Assert.Contains(AppResources.Newpasswordcanempty, screen);
            Assert.Contains(AppResources.Confirmpasswordempty, screen);
            Type("Current password", "Wrong#123");
            Type("New password", "Brandnew#42");
            Type("Confirm password", "Brandnew#42");
            Assert.Contains(AppResources.Currentpasswordisnotvalid, TapButton(AppResources.Save));
            Type("Current password", account.Password);
            // The current password is now right, so only the mismatched confirmation can fail the
            // check.
            Type("Confirm password", "Brandnew#43");
            Assert.Contains(AppResources.Confirmpasswordsame, TapButton(AppResources.Save));
            Type("New password", "password");
            Type("Confirm password", "password");
            Assert.Contains(AppResources.NewPasswordIsTooWeak, TapButton(AppResources.Save));
            Answer("OK");
            Assert.IsType<ConfirmPasswordPage>(CurrentPage);
            // None of the refused saves changed the password in the Store.
            Assert.Equal(account.Password, UserOf(account).Password);
        }

        [Fact]
        public void TermsOpenInTheBrowserAndTheEyeShowsThePassword()
        {
            Start();
            // The phone writes the browser launch into its screen text, so the tap's result shows
            // where Terms leads.
            Assert.Contains("-- phone: Browser: https://terms.example/terms-conditions/", Tap("Terms"));
            Type("Password", "Secret#1");
            // The two elements are found by their text, so each tap switches the entry between
            // shown and masked.
            Assert.Contains("entry (Password) \"Secret#1\"", Tap("\\uf070"));
            Assert.Contains("entry (Password) \"••••••••\" (password)", Tap("\\uf06e"));
        }

        [Fact]
        public void PushMessageOpensTheMessageAndTheTokenReachesTheServer()
        {
            var account = NewAccount();
            Preferences.Set("MessagePopup", true);
            Preferences.Set("MailID", "");
            // Cleared before Start so the handlers left are the ones this app registers.
            OnlyTheNextAppListensForPushes();
            Start();
            // The token arrives before login, and the device row made at login must carry it.
            Do("token push-token-" + account.UserName);
            Type("Username", account.UserName);
            Type("Password", account.Password);
            Tap("Login");
            var user = UserOf(account);
            Assert.Equal("push-token-" + account.UserName, Store.Devices.Last(d => d.UserId == user.Id).DeviceToken);

            var mail = MailTo(user, user, "Hello", "A message for you");
            // The notify command delivers a push with MailID, which the app keeps in preferences
            // until the message is opened.
            var screen = Do($"notify MailID={mail.Id} body=\"Hello: A message for you\"");
            Assert.Contains("Hello: A message for you", screen);
            Assert.Equal(mail.Id.ToString(), Preferences.Get("MailID", ""));
            screen = Answer("Open");
            Assert.IsType<Messages>(CurrentPage);
            Assert.Contains("A message for you", screen);
            // Opening the message clears MailID so it won't open again at the next start.
            Assert.Equal("", Preferences.Get("MailID", ""));
            Assert.Contains("item \"Hello | ", screen);
            Assert.DoesNotContain("item \"Hello | ", Tap("Delete"));
            // The lock is taken because the server thread may touch mail.DeletedBy at the same
            // time.
            lock (Store.Gate)
                Assert.Contains(user.Id, mail.DeletedBy);
        }

        [Fact]
        public void OpenedPushMessageIsShownAtTheNextStart()
        {
            var account = NewAccount();
            Preferences.Set("MessagePopup", true);
            OnlyTheNextAppListensForPushes();
            LogIn(account);
            var user = UserOf(account);
            var mail = MailTo(user, user, "Hello", "Opened from the tray");
            // On home the opened push only stores MailID; the Messages page comes at the next
            // start below.
            Do($"opened MailID={mail.Id}");
            Assert.IsType<HomePage>(CurrentPage);
            Assert.Equal(mail.Id.ToString(), Preferences.Get("MailID", ""));
            var screen = Start(user.Id);
            Assert.IsType<Messages>(CurrentPage);
            Assert.Contains("Opened from the tray", screen);
            Assert.Equal("", Preferences.Get("MailID", ""));
        }

        // ---- helpers for this area ----

        // Preferences are plain text on the phone: no password may be kept there.
        static void NotInPreferences(string password) =>
            Assert.DoesNotContain(password, File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("APP_DATA"), "preferences.json")));

        // The code the backend mailed for the user's last password reset.
        static string MailedCode(string userName)
        {
            // The trailing newline in the search keeps tester1 from matching mail for tester12;
            // Last throws if no mail with a code exists.
            lock (Store.Gate)
                return Store.Outbox.Where(l => l.Body.Contains("User name: " + userName + "\n"))
                    .Select(l => Regex.Match(l.Body, @"Verification code: (\d+)")).Last(m => m.Success).Groups[1].Value;
        }

        /// <summary>
        /// Searching for entry (Password) selects the new-password entry by its screen text instead
        /// of any text that merely contains Password.
        /// </summary>
        string SetNewPassword(string password, string confirm = null)
        {
            Type("entry (Password)", password);
            Type("Confirm password", confirm ?? password);
            return TapButton(AppResources.Confirm);
        }

        /// <summary>
        /// My account is tapped twice, as the change-password button is reached through two
        /// elements with that text.
        /// </summary>
        void OpenChangePassword((string UserName, string Password) account)
        {
            Preferences.Set("MessagePopup", true);
            LogIn(account);
            Tap("My account");
            Tap("My account");
            TapButton(AppResources.ChangePassword);
            Assert.IsType<ConfirmPasswordPage>(CurrentPage);
        }

        // Fills the sign-up form as a user does and taps Continue, then picks how they heard of the app.
        string SignUp(string email)
        {
            // Start gives each sign-up a fresh phone on the login page, so SignUp can be called
            // twice in one test.
            Start();
            Tap("Sign up");
            Type("First name", "ann");
            Type("Last name", "smith");
            Type("DOB", "05011990");
            Type("Email", email);
            Tap("Select country");
            Tap("United Kingdom");
            Type("Post code", "AB1 2CD");
            Type("Mobile", "07700900123");
            Tap("Select occupation");
            Tap("Carpenter");
            TapButton("Continue");
            // Tapping Builders finishes the sign-up, so the returned screen holds the app's reply
            // to it.
            return Tap("Builders");
        }

        // The push plugin's handlers are static: forget those of apps started earlier in this process,
        // so that only the next app listens, as on a phone.
        static void OnlyTheNextAppListensForPushes()
        {
            // GetField returns null if a name is absent, and SetValue on null then throws, so the
            // names must match the plugin's private fields.
            foreach (var name in new[] { "OnNotificationReceived", "OnNotificationOpened", "OnTokenRefresh" })
                typeof(FirebasePushNotificationImplementation).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(CrossFirebasePushNotification.Current, null);
        }

    }
}

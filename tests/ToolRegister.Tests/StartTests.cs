/*
 * Starts the app on the headless phone host and checks its first screen. A fresh install lands on
 * the login page, and a stored user id sends it to one-time login. Choosing Welsh from the
 * language popup reloads the login page in Welsh and stores "cy" as the country code.
 */
using System.Linq;
using ToolRegister.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace ToolRegister.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void FreshPhoneShowsTheLoginPage()
        {
            var screen = Start();
            Assert.IsType<MainPage>(CurrentPage);
            Assert.Contains("entry (Username)", screen);
            Assert.Contains("entry (Password)", screen);
            Assert.Contains("button \"Login\"", screen);
            Assert.Contains("Sign up", screen);
        }

        [Fact]
        public void PhoneThatLoggedInBeforeOpensOneTimeLogin()
        {
            // The preferences are written before App is constructed, so that start-up sees a
            // returning user; the app is built by hand here rather than through Start.
            Preferences.Set("UserID", 7);
            Preferences.Set("CountryCode", "");
            Host.HeadlessPlatform.Init();
            var app = new App(new Host.HostInitializer());
            // MainPage is not set by the constructor alone, so the loop is pumped until it appears
            // or ten seconds pass.
            Host.HeadlessPlatform.Loop.RunUntil(() => app.MainPage != null, System.TimeSpan.FromSeconds(10));
            Assert.IsType<OneTimeLogin>(((NavigationPage)app.MainPage).CurrentPage);
        }

        [Fact]
        public void ChoosingWelshReloadsTheLoginPageInWelsh()
        {
            Start();
            Tap("English");
            Assert.IsType<Popups.ChangeLanguage>(CurrentPopup);
            var screen = Tap("Welsh");
            Assert.IsType<MainPage>(CurrentPage);
            Assert.Null(CurrentPopup);
            Assert.Contains("Mewngofnodi", screen);
            Assert.Equal("cy", Preferences.Get("CountryCode", ""));
        }
    }
}

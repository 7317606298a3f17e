using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Backend;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using ToolRegister.Host;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ToolRegister.Tests
{
    /// <summary>
    /// The backend stand-in on a free loopback port, started once; the app is pointed at it (and at a
    /// preferences folder of its own) before any of its code reads the settings.
    /// </summary>
    public static class TestServer
    {
        static readonly Lazy<(WebApplication App, string Url)> server = new Lazy<(WebApplication, string)>(() =>
        {
            var app = BackendServer.Build(new[] { "--urls", "http://127.0.0.1:0" });
            app.StartAsync().GetAwaiter().GetResult();
            var url = app.Urls.First().TrimEnd('/') + "/";
            Environment.SetEnvironmentVariable("API_URL", url);
            Environment.SetEnvironmentVariable("WEB_URL", url);
            Environment.SetEnvironmentVariable("VEHICLE_DATA_URL", url);
            Environment.SetEnvironmentVariable("APP_DATA", Path.Combine(Path.GetTempPath(), "toolregister-tests-" + Guid.NewGuid().ToString("N")));
            return (app, url);
        });

        public static string Url => server.Value.Url;
        public static Store Store => server.Value.App.Services.GetRequiredService<Store>();
    }

    /// <summary>Base of the tests: starts the app through the host's Phone, as a user starts it.</summary>
    public abstract class AppTest
    {
        static int accounts;
        protected Phone Phone { get; private set; }

        protected AppTest()
        {
            _ = TestServer.Url;
        }

        /// <summary>Starts the app; a non-zero userId is what a phone that logged in before has stored.</summary>
        protected string Start(int userId = 0, string language = "")
        {
            Preferences.Set("UserID", userId);
            Preferences.Set("CountryCode", language);
            Preferences.Set("Country", language == "cy" ? "Welsh" : "English");
            SecureStorage.Remove("ChangePassWord");
            Phone = new Phone();
            return Phone.Start();
        }

        protected string Do(string command) => Phone.Execute(command);
        protected string Settle() => Phone.Settle();
        protected Page CurrentPage => Phone.Screen.Page;
        protected Page CurrentPopup => Phone.Screen.Popup;
        protected T ViewModel<T>() where T : class => (CurrentPopup?.BindingContext as T) ?? CurrentPage?.BindingContext as T;
        protected string Screen => Phone.Screen.Text;
        protected static Store Store => TestServer.Store;

        /// <summary>Taps the first element whose text contains the given words.</summary>
        protected string Tap(string text)
        {
            var item = Phone.Screen.Items.FirstOrDefault(i => i.Text.Contains(text));
            Assert.True(item != null, $"no \"{text}\" on the screen:\n{Screen}");
            return Do("tap " + item.Number);
        }

        /// <summary>Types into the first entry whose text (placeholder) contains the given words.</summary>
        protected string Type(string entry, string text)
        {
            var item = Phone.Screen.Items.FirstOrDefault(i => i.Type != null && i.Text.Contains(entry));
            Assert.True(item != null, $"no entry \"{entry}\" on the screen:\n{Screen}");
            return Do($"type {item.Number} {text}");
        }

        protected string Answer(string button) => Do("answer " + button);

        /// <summary>Until disposed, the app's server can't be reached: API_URL names a loopback port nothing listens on.</summary>
        protected static IDisposable ServerDown()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("API_URL", $"http://127.0.0.1:{port}/");
            return new Restore(() => Environment.SetEnvironmentVariable("API_URL", TestServer.Url));
        }

        sealed class Restore : IDisposable
        {
            readonly Action undo;
            public Restore(Action undo) => this.undo = undo;
            public void Dispose() => undo();
        }

        /// <summary>An account whose first password has been changed, made through the backend's sign-up.</summary>
        protected (string UserName, string Password) NewAccount()
        {
            var n = System.Threading.Interlocked.Increment(ref accounts);
            var user = new User
            {
                UserName = "tester" + n, Password = "Secret#" + n, FName = "Test", LName = "User" + n,
                Email = $"tester{n}@example.com", MobileNumber = "07700900" + n.ToString("000"),
                PostCode = "AB1 2CD", CountryId = 1, IsPasswordChanged = true,
            };
            lock (Store.Gate)
            {
                user.Id = Store.NextId();
                Store.Users.Add(user);
            }
            return (user.UserName, user.Password);
        }

        /// <summary>Logs in on the login page as a user does and waits for the home page.</summary>
        protected string LogIn((string UserName, string Password) account)
        {
            Start();
            Type("Username", account.UserName);
            Type("Password", account.Password);
            return Tap("Login");
        }

        /// <summary>Logs in on a phone that has shown its welcome alert before: the home dashboard.</summary>
        protected string Home((string UserName, string Password) account)
        {
            Preferences.Set("MessagePopup", true);
            LogIn(account);
            Assert.IsType<ToolRegister.Views.HomePage>(CurrentPage);
            return Screen;
        }

        /// <summary>Taps the button whose text is exactly the given one (the index-th of several).</summary>
        protected string TapButton(string text, int index = 0) =>
            Do("tap " + Phone.Screen.Items.Where(i => i.Text == $"button \"{text}\"").ElementAt(index).Number);

        /// <summary>From home, opens Dodgy Gear and taps the tool's picture.</summary>
        protected string OpenItem(string imageGuid)
        {
            Tap("Dodgy Gear");
            return Tap("deviceassetsthumbnail_" + imageGuid);
        }

        protected static User UserOf((string UserName, string Password) account)
        {
            lock (Store.Gate)
                return Store.UserByName(account.UserName);
        }

        protected static Mail MailTo(User to, User from, string title, string body, int type = 2)
        {
            lock (Store.Gate)
            {
                var mail = new Mail { Id = Store.NextId(), FromId = from.Id, ToIds = { to.Id }, TypeID = type, Title = title, Body = body, Sent = DateTime.Now };
                Store.Mails.Add(mail);
                return mail;
            }
        }

        /// <summary>A tool the account registered earlier, with a photo (and a receipt), maybe reported lost (1) or stolen (2).</summary>
        protected static Tool Seed((string UserName, string Password) account, string maker, int? reported = null, bool receipt = false)
        {
            lock (Store.Gate)
            {
                var tool = new Tool
                {
                    Id = Store.NextId(), OwnerId = UserOf(account).Id, Maker = maker, ModelNumber = maker + "-M", SerialNumber = maker + "-S",
                    Keyword = "Drill", description = "My " + maker, Created = DateTime.Now, ImageGuid = Store.SaveImage(File.ReadAllBytes(Picture("tool"))),
                    ReceiptGuid = receipt ? Store.SaveImage(File.ReadAllBytes(Picture("receipt"))) : null, ReceiptImageType = receipt ? (byte?)2 : 3,
                    ReportTypeId = reported, ReportDate = reported.HasValue ? DateTime.Now : (DateTime?)null,
                };
                Store.Tools.Add(tool);
                return tool;
            }
        }

        /// <summary>A small PNG picture in a temp folder, different for each name.</summary>
        protected static string Picture(string name)
        {
            var folder = Path.Combine(Path.GetTempPath(), "toolregister-tools-" + Environment.ProcessId);
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, name + ".png");
            if (!File.Exists(path))
            {
                var png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC");
                File.WriteAllBytes(path, png.Concat(System.Text.Encoding.UTF8.GetBytes(name)).ToArray());
            }
            return path;
        }
    }
}

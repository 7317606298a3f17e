// Stands in for the app's server-side data: accounts, sessions, tools, messages, packages and payments, kept in memory.
using System.Security.Cryptography;
using System.Text.Json;

namespace Backend
{
    public class User
    {
        public int Id; public string UserName, Password, FName, LName, Email, MobileNumber, Address, PostCode, strDOB, WatchOrganizer;
        public bool IsPasswordChanged; public int CountryId; public int? OccupationID, HeardFrom;
        public int PackageId = 1; public DateTime? SubscriptionStart, SubscriptionUpto; public string PaymentMethod, PaidAmount;
        public string ForgotCode; public DateTime ForgotCodeUntil;
        public string FullName => (FName + " " + LName).Trim();
    }

    public class Tool
    {
        public int Id, OwnerId; public string Maker, ModelNumber, SerialNumber, Keyword, description, UniqueIdentification, ImageGuid, ReceiptGuid;
        public byte? ReceiptImageType; public int? ReportTypeId; public decimal? Latitude, Longitude; public DateTime? ReportDate; public DateTime Created;
        public bool IsReported => ReportTypeId == 1 || ReportTypeId == 2;
    }

    public class Mail
    {
        public int Id, FromId, TypeID; public List<int> ToIds = new(); public string Title, Body, ImageGuid, ToName;
        public decimal? Latitude, Longitude; public int? DeviceAssetsId, PrimaryID; public DateTime Sent;
        public HashSet<int> ReadBy = new(), DeletedBy = new(); public bool DeletedBySender;
    }

    public class Contact
    {
        public int Id, ToolId, FromId; public string Name, MobileNumber, Note, ImageGuid; public decimal? Latitude, Longitude; public DateTime Created;
    }

    public class Device
    {
        public int Id, UserId; public string Session, DeviceToken, DeviceOS, SerialNo, PhoneModel, PhoneName, Manufacturer, VersionString, Idiom, AppVersion; public DateTime Created;
    }

    public class Payment
    {
        public int Id, UserId, PackageId; public string Method, Amount, Currency, PurchaseId; public bool Done;
    }

    public record Letter(string To, string Subject, string Body);

    public class Item { public int Value { get; set; } public string Text { get; set; } public string DialCode { get; set; } }
    public class Package
    {
        public int ToolAppPackageID { get; set; } public string PackageDisplayName { get; set; } public int TotalAssets { get; set; }
        public string PackagePrice { get; set; } public int Months { get; set; } public string Google { get; set; } public string Apple { get; set; }
    }
    public class Vehicle
    {
        public string Registration { get; set; } public string Make { get; set; } public string Model { get; set; } public string Colour { get; set; }
        public string VedExpiryDate { get; set; } public bool Stolen { get; set; }
    }
    public class Versions { public string Latest { get; set; } public string Required { get; set; } }
    public class SeedData
    {
        public Versions AppVersion { get; set; }
        public List<Item> Countries { get; set; } public List<Item> Occupations { get; set; } public List<Item> ToolTypes { get; set; }
        public List<Item> ReportTypes { get; set; } public List<Package> Packages { get; set; } public List<Vehicle> Vehicles { get; set; }
    }

    public class Store
    {
        public readonly object Gate = new();
        public SeedData Seed;
        public List<User> Users = new(); public List<Tool> Tools = new(); public List<Mail> Mails = new(); public List<Contact> Contacts = new();
        public List<Device> Devices = new(); public List<Payment> Payments = new();
        public List<object> VehicleReports = new(), Feedback = new(), Support = new();
        public Dictionary<string, int> Sessions = new();
        public Dictionary<string, byte[]> Images = new();
        /// <summary>What would have left by e-mail or push, newest last; also printed on the console.</summary>
        public List<Letter> Outbox = new();
        int next = 100;

        public Store()
        {
            using var s = typeof(Store).Assembly.GetManifestResourceStream("Backend.data.json");
            Seed = JsonSerializer.Deserialize<SeedData>(s);
        }

        public int NextId() => ++next;

        public static string Random(string chars, int length) => new string(Enumerable.Range(0, length).Select(_ => chars[RandomNumberGenerator.GetInt32(chars.Length)]).ToArray());

        public void Send(string to, string subject, string body)
        {
            Outbox.Add(new Letter(to, subject, body));
            Console.WriteLine($"[mail] to {to}: {subject}\n{body}\n");
        }

        public void Push(User user, Mail mail)
        {
            var tokens = Devices.Where(d => d.UserId == user.Id).Select(d => d.DeviceToken).ToList();
            var body = mail.Title + ": " + mail.Body;
            Outbox.Add(new Letter(user.UserName, "push", $"MailID={mail.Id} body={body}"));
            Console.WriteLine($"[push] to {user.UserName} (device tokens: {string.Join(", ", tokens)}): MailID={mail.Id} body={body}\n");
        }

        public User UserByName(string name) => Users.FirstOrDefault(u => string.Equals(u.UserName, name?.Trim(), StringComparison.OrdinalIgnoreCase)
            || string.Equals(u.Email, name?.Trim(), StringComparison.OrdinalIgnoreCase));

        public Package PackageOf(User u) => Seed.Packages.First(p => p.ToolAppPackageID == u.PackageId);

        public string SaveImage(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return null;
            var guid = Guid.NewGuid().ToString("N");
            Images[guid] = bytes;
            return guid;
        }
    }
}

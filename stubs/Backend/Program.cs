// Stands in for the app's HTTP server (api/...), its web pages and the vehicle-data service, in memory.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using Backend;

BackendServer.Build(args).Run();

namespace Backend
{
    public static partial class BackendServer
    {
        /// <summary>The access-token failure code of the app's Helpers/ErrorCode.cs.</summary>
        public const int AccessTokenCode = 3;

        static readonly JsonSerializerOptions Out = new() { PropertyNamingPolicy = null, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static Store S;

        /// <summary>Builds the server; tests start it with "--urls http://127.0.0.1:0" and read the address from app.Urls after StartAsync.</summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.AddSingleton<Store>();
            var app = builder.Build();
            S = app.Services.GetRequiredService<Store>();
            MapApi(app);
            MapPages(app);
            return app;
        }

        // ---- plumbing -------------------------------------------------------------------------

        static object Ok(object data) => new { ErrorCode = 0, ErrorMessage = "Success", Data = data };
        static object Fail(string message, int code = 1) => new { ErrorCode = code, ErrorMessage = message, Data = (object)null };
        static object Denied() => Fail("Your session has expired. Please log in again.", AccessTokenCode);
        // WebService.cs re-parses Data from its ToString(): bool and string travel as JSON text.
        static string True => "true";
        static string Str(string s) => JsonSerializer.Serialize(s);

        static void Post(WebApplication app, string path, Func<HttpContext, JsonObject, object> handler) =>
            app.MapPost(path, async ctx =>
            {
                JsonObject body = null;
                var text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                if (!string.IsNullOrWhiteSpace(text))
                    body = JsonNode.Parse(text, new JsonNodeOptions { PropertyNameCaseInsensitive = true }) as JsonObject;
                object result;
                lock (S.Gate) result = handler(ctx, body ?? new JsonObject());
                await ctx.Response.WriteAsJsonAsync(result, Out);
            });

        static void Get(WebApplication app, string path, Func<HttpContext, object> handler) =>
            app.MapGet(path, async ctx =>
            {
                object result;
                lock (S.Gate) result = handler(ctx);
                await ctx.Response.WriteAsJsonAsync(result, Out);
            });

        static string Str(JsonObject b, string k) => b[k] is JsonValue v ? v.ToString() : null;
        static int? Int(JsonObject b, string k) => int.TryParse(Str(b, k), out var i) ? i : null;
        static decimal? Dec(JsonObject b, string k) => decimal.TryParse(Str(b, k), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null;
        static bool Bool(JsonObject b, string k) => bool.TryParse(Str(b, k), out var x) && x;
        static byte[] Bytes(JsonObject b, string k) { var s = Str(b, k); return string.IsNullOrEmpty(s) ? null : Convert.FromBase64String(s); }
        static List<int> Ints(JsonObject b, string k) => (b[k] as JsonArray)?.Select(n => (int)n).ToList() ?? new List<int>();
        static string Q(HttpContext c, string k) => c.Request.Query[k].ToString();
        static int QInt(HttpContext c, string k) => int.TryParse(Q(c, k), out var i) ? i : 0;
        static bool Blank(string s) => string.IsNullOrWhiteSpace(s);
        static string Date(DateTime d) => d.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);

        /// <summary>The signed-in user named by the Token and UserName headers, or null.</summary>
        static User Me(HttpContext c)
        {
            if (!S.Sessions.TryGetValue(c.Request.Headers["Token"].ToString(), out var id)) return null;
            var u = S.Users.FirstOrDefault(x => x.Id == id);
            return u != null && string.Equals(u.UserName, c.Request.Headers["UserName"].ToString(), StringComparison.OrdinalIgnoreCase) ? u : null;
        }

        static string Web(HttpContext c) => $"{c.Request.Scheme}://{c.Request.Host}/";
        static string ImageUrl(HttpContext c, string guid) => guid == null ? null : Web(c) + "app/common/RenderImageFromGuid?id=deviceassetsthumbnail_" + guid;

        // ---- answers in the shapes of the app's Model classes -----------------------------------

        static object ToolJson(HttpContext c, Tool t, bool locked) => new
        {
            Deviceasset_idx = t.Id, OwnerUserID = t.OwnerId, t.Keyword, t.Maker, t.SerialNumber, t.ModelNumber, t.description, t.UniqueIdentification,
            ImageUrl = ImageUrl(c, t.ImageGuid), ReceiptImageUrl = ImageUrl(c, t.ReceiptGuid), IsReceiptAvailable = t.ReceiptGuid != null, t.ReceiptImageType,
            ReportType = S.Seed.ReportTypes.FirstOrDefault(r => r.Value == t.ReportTypeId && t.IsReported)?.Text ?? "",
            ToolUserReportTypeID = t.ReportTypeId, LostOrStolen = t.IsReported ? (byte?)t.ReportTypeId : null, IsEnable = locked
        };

        static object LostJson(HttpContext c, Tool t, User me)
        {
            var owner = S.Users.First(u => u.Id == t.OwnerId);
            return new
            {
                LostId = t.Id, Device_AssetsId = t.Id, ItemUserID = t.OwnerId, IsSameUser = t.OwnerId == me.Id, owner.PostCode, t.Keyword, t.Maker, t.ModelNumber, t.SerialNumber, t.description,
                ReportType = S.Seed.ReportTypes.First(r => r.Value == t.ReportTypeId).Text, LostOrStolen = (byte?)t.ReportTypeId,
                LostDate = t.ReportDate, strLostDate = t.ReportDate.HasValue ? Date(t.ReportDate.Value) : null, CreatedDate = t.Created,
                ImageUniqueID = t.ImageGuid, ItemImage = ImageUrl(c, t.ImageGuid), ImageUrl = t.ImageGuid == null ? null : new { Uri = ImageUrl(c, t.ImageGuid) }
            };
        }

        static object MailJson(HttpContext c, Mail m, User me)
        {
            var from = S.Users.FirstOrDefault(u => u.Id == m.FromId);
            var to = m.ToName ?? string.Join(", ", S.Users.Where(u => m.ToIds.Contains(u.Id)).Select(u => u.FullName));
            return new
            {
                MailID = m.Id, m.TypeID, m.Title, m.Body, From = from?.FullName ?? "Support", FullName = to, strSendDate = m.Sent.ToString("dd-MMM-yyyy HH:mm", CultureInfo.InvariantCulture),
                IsRead = m.FromId == me.Id || m.ReadBy.Contains(me.Id), m.Latitude, m.Longitude, ImageLostUrl = ImageUrl(c, m.ImageGuid), ToolFoundID = m.PrimaryID, m.PrimaryID, m.DeviceAssetsId
            };
        }

        static object AccountJson(User u)
        {
            var country = S.Seed.Countries.FirstOrDefault(x => x.Value == u.CountryId);
            return new
            {
                UserID = u.Id, u.UserName, u.FName, u.LName, u.Email, u.MobileNumber, CountryCodePreFix = country?.DialCode, u.Address, u.PostCode,
                CountryId = (int?)u.CountryId, CountryName = country?.Text, u.strDOB, u.OccupationID, RoleID = u.HeardFrom, u.WatchOrganizer
            };
        }

        /// <summary>The user's tools in the order they were added, each locked once past the package's allowance.</summary>
        static List<(Tool tool, bool locked)> ToolsOf(User u)
        {
            var allowance = S.PackageOf(u).TotalAssets;
            return S.Tools.Where(t => t.OwnerId == u.Id).OrderBy(t => t.Id).Select((t, i) => (t, i >= allowance)).ToList();
        }

        static Mail NewMail(int fromId, IEnumerable<int> toIds, int type, string title, string body)
        {
            var m = new Mail { Id = S.NextId(), FromId = fromId, ToIds = toIds.ToList(), TypeID = type, Title = title, Body = body, Sent = DateTime.Now };
            S.Mails.Add(m);
            foreach (var u in S.Users.Where(u => m.ToIds.Contains(u.Id))) S.Push(u, m);
            return m;
        }

        // ---- api/... ------------------------------------------------------------------------

        static void MapApi(WebApplication app)
        {
            // Sign-up page lists
            Get(app, "/api/Tool/ToolUserOccupation", c => Ok(S.Seed.Occupations.Select(x => new { x.Text, x.Value })));
            Get(app, "/api/common/GetCountryListForApp", c => Ok(S.Seed.Countries.Select(x => new { x.Text, x.Value })));
            Get(app, "/api/common/GetCountryCodeList", c =>
            {
                var country = S.Seed.Countries.FirstOrDefault(x => x.Value == QInt(c, "CountryID"));
                return country == null ? Fail("Unknown country.") : Ok(new[] { new { Text = country.DialCode, country.Value } });
            });
            Get(app, "/api/Tool/ShowToolEquipmentKeyword", c => Ok(S.Seed.ToolTypes.Select(x => new { x.Text, x.Value })));

            Post(app, "/api/Account/CheckLatestAppVersion", (c, b) =>
            {
                var v = S.Seed.AppVersion;
                Version.TryParse(Str(b, "CurrentVersion"), out var current);
                bool older(string s) => current != null && Version.TryParse(s, out var x) && current < x;
                return Ok(new { IsEntryAvailable = (bool?)true, UpdateAvailable = older(v.Latest), UpdateRequired = older(v.Required) });
            });

            Post(app, "/api/Tool/SetUpAccount", (c, b) =>
            {
                string fName = Str(b, "FName")?.Trim(), lName = Str(b, "LName")?.Trim(), email = Str(b, "Email")?.Trim();
                var countryId = Int(b, "CountryId") ?? 0;
                if (Blank(fName) || Blank(lName) || Blank(email) || Blank(Str(b, "PostCode")) || Blank(Str(b, "MobileNumber")) || Blank(Str(b, "strDOB")))
                    return Fail("Please fill in all the required fields.", 2);
                if (!S.Seed.Countries.Any(x => x.Value == countryId)) return Fail("Please select country.", 2);
                if (!email.Contains('@')) return Fail("Check this e-mail is correct.", 2);
                if (S.Users.Any(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase)))
                    return Fail("An account with this e-mail address already exists. Continue to log in with it?");
                var stem = new string(fName.Where(char.IsLetter).Take(5).ToArray()).ToLowerInvariant();
                string name;
                do name = (stem.Length == 0 ? "user" : stem) + Store.Random("0123456789", 4); while (S.Users.Any(u => string.Equals(u.UserName, name, StringComparison.OrdinalIgnoreCase)));
                var user = new User
                {
                    Id = S.NextId(), UserName = name, Password = Store.Random("ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnpqrstuvwxyz23456789", 8),
                    FName = fName, LName = lName, Email = email, MobileNumber = Str(b, "MobileNumber"), Address = Str(b, "Address"), PostCode = Str(b, "PostCode")?.Trim(),
                    strDOB = Str(b, "strDOB"), CountryId = countryId, OccupationID = Int(b, "OccupationID"), HeardFrom = Int(b, "RoleID")
                };
                S.Users.Add(user);
                S.Send(email, "Your new account", $"Dear {user.FullName},\nUser name: {user.UserName}\nPassword: {user.Password}\nYou will be asked to choose your own password when you first log in.");
                return Ok(new { Username = user.UserName });
            });

            Post(app, "/api/common/CheckLogin", (c, b) =>
            {
                var user = S.Users.FirstOrDefault(u => string.Equals(u.UserName, Str(b, "Username")?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (user == null || user.Password != Str(b, "Password")) return Fail("The user name or password is incorrect.");
                var token = Store.Random("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789", 40);
                S.Sessions[token] = user.Id;
                return Ok(JsonSerializer.Serialize(new
                {
                    access_token = token, Roleid = 1, User_Idx = user.Id, user.UserName, user.FullName, ContactNo = user.MobileNumber,
                    user.IsPasswordChanged, TotalTools = S.PackageOf(user).TotalAssets, IsCommonPassword = !user.IsPasswordChanged
                }, Out));
            });

            // First password chosen after the first login with the mailed one.
            Post(app, "/api/common/ResetCommonPassword", (c, b) =>
            {
                var me = Me(c);
                if (me == null || !string.Equals(me.UserName, Str(b, "UserName"), StringComparison.OrdinalIgnoreCase)) return Denied();
                if (me.IsPasswordChanged) return Fail("Your password has already been set. Use Change password instead.");
                if (Blank(Str(b, "NewPassword"))) return Fail("Please enter a new password.");
                me.Password = Str(b, "NewPassword");
                me.IsPasswordChanged = true;
                return Ok(True);
            });

            Post(app, "/api/common/Forgotpassword", (c, b) =>
            {
                var user = S.UserByName(Q(c, "UserName"));
                if (user == null) return Fail("No account has this user name or e-mail address.");
                user.ForgotCode = Store.Random("0123456789", 6);
                user.ForgotCodeUntil = DateTime.Now.AddMinutes(30);
                S.Send(user.Email, "Password reset verification code", $"User name: {user.UserName}\nVerification code: {user.ForgotCode}\nThe code is valid for 30 minutes.");
                return Ok(True);
            });

            bool CodeFits(User u, string code) => u != null && u.ForgotCode != null && u.ForgotCode == code?.Trim() && DateTime.Now <= u.ForgotCodeUntil;

            Post(app, "/api/common/ForgotpasswordToken", (c, b) =>
            {
                var user = S.UserByName(Q(c, "UserName"));
                return CodeFits(user, Q(c, "ToolUserToken")) ? Ok(Str(user.UserName)) : Fail("The verification code is not correct or has expired.");
            });

            Post(app, "/api/common/ResetUserPassword", (c, b) =>
            {
                var user = S.UserByName(Str(b, "UserName"));
                if (!CodeFits(user, Str(b, "VerificationCode"))) return Fail("The verification code is not correct or has expired.");
                if (Blank(Str(b, "NewPassword"))) return Fail("Please enter a new password.");
                user.Password = Str(b, "NewPassword");
                user.IsPasswordChanged = true;
                user.ForgotCode = null;
                return Ok(True);
            });

            Post(app, "/api/common/UpdateUserPassword", (c, b) =>
            {
                var me = Me(c);
                if (me == null || me.Id != Int(b, "User_Idx")) return Denied();
                if (me.Password != Str(b, "OldPassword")) return Fail("The old password is incorrect.");
                if (Blank(Str(b, "NewPassword"))) return Fail("Please enter a new password.");
                me.Password = Str(b, "NewPassword");
                me.IsPasswordChanged = true;
                return Ok(True);
            });

            // Devices
            Post(app, "/api/common/SaveAppToken1", (c, b) =>
            {
                var me = Me(c);
                if (me == null || me.Id != Int(b, "UserID")) return Denied();
                var serial = Str(b, "SerialNo");
                S.Devices.RemoveAll(d => d.UserId == me.Id && !Blank(serial) && d.SerialNo == serial);
                var device = new Device
                {
                    Id = S.NextId(), UserId = me.Id, Session = c.Request.Headers["Token"].ToString(), DeviceToken = Str(b, "DeviceToken"), DeviceOS = Str(b, "DeviceOS"),
                    SerialNo = serial, PhoneModel = Str(b, "PhoneModel"), PhoneName = Str(b, "PhoneName"), Manufacturer = Str(b, "Manufacturer"),
                    VersionString = Str(b, "VersionString"), Idiom = Str(b, "Idiom"), AppVersion = Str(b, "AppVersion"), Created = DateTime.Now
                };
                S.Devices.Add(device);
                return Ok(device.Id);
            });

            Get(app, "/api/common/MyActiveDevice", c =>
            {
                var me = Me(c);
                if (me == null || me.Id != QInt(c, "UserID")) return Denied();
                var serial = Q(c, "SerialNo");
                return Ok(S.Devices.Where(d => d.UserId == me.Id).Select(d => new
                {
                    DeviceToken_idx = d.Id, d.PhoneModel, d.PhoneName, d.Manufacturer, d.DeviceOS, d.VersionString, d.AppVersion, d.SerialNo,
                    IsActive = !Blank(serial) && d.SerialNo == serial, strCreatedDate = Date(d.Created)
                }));
            });

            // Logs a device out and ends its session; the caller's own session ends too (the Home page's sign-out).
            Get(app, "/api/common/LogOutActiveDevice", c =>
            {
                var me = Me(c);
                if (me == null) return Denied();
                var device = S.Devices.FirstOrDefault(d => d.Id == QInt(c, "DeviceToken_idx") && d.UserId == me.Id);
                var token = c.Request.Headers["Token"].ToString();
                if (device != null)
                {
                    S.Devices.Remove(device);
                    S.Sessions.Remove(device.Session ?? "");
                    if (device.Session != token) return Ok(True);
                }
                S.Sessions.Remove(token);
                return Ok(True);
            });

            // Account
            Get(app, "/api/Tool/ToolUserInformation", c =>
            {
                var me = Me(c);
                return me == null || me.Id != QInt(c, "UserIDx") ? Denied() : Ok(AccountJson(me));
            });

            Post(app, "/api/Tool/SaveToolUserInformation", (c, b) =>
            {
                var me = Me(c);
                if (me == null || me.Id != Int(b, "UserID")) return Denied();
                string email = Str(b, "Email")?.Trim();
                var countryId = Int(b, "CountryId") ?? me.CountryId;
                if (Blank(Str(b, "FName")) || Blank(Str(b, "LName")) || Blank(email) || Blank(Str(b, "MobileNumber")) || Blank(Str(b, "PostCode")))
                    return Fail("Please fill in all the required fields.");
                if (!S.Seed.Countries.Any(x => x.Value == countryId)) return Fail("Please select country.");
                if (S.Users.Any(u => u != me && string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase)))
                    return Fail("Another account already uses this e-mail address.");
                me.FName = Str(b, "FName").Trim(); me.LName = Str(b, "LName").Trim(); me.Email = email; me.MobileNumber = Str(b, "MobileNumber");
                me.Address = Str(b, "Address"); me.PostCode = Str(b, "PostCode").Trim(); me.CountryId = countryId; me.WatchOrganizer = Str(b, "WatchOrganizer");
                return Ok(AccountJson(me));
            });

            Post(app, "/api/common/DeleteAccount", (c, b) =>
            {
                var me = Me(c);
                if (me == null || me.Id != QInt(c, "UserID")) return Denied();
                S.Users.Remove(me);
                S.Tools.RemoveAll(t => t.OwnerId == me.Id);
                S.Devices.RemoveAll(d => d.UserId == me.Id);
                foreach (var k in S.Sessions.Where(x => x.Value == me.Id).Select(x => x.Key).ToList()) S.Sessions.Remove(k);
                return Ok(True);
            });

            // Packages and purchases (the store does the billing; these only record it)
            Get(app, "/api/tool/ToolUserPackage", c =>
            {
                var apple = Q(c, "DeviceOS") == "iOS";
                return Ok(S.Seed.Packages.Where(p => p.Months > 0).OrderBy(p => p.ToolAppPackageID).Select(p => new
                {
                    p.ToolAppPackageID, PackageNameID = apple ? p.Apple : p.Google, p.PackageDisplayName, p.PackagePrice, p.TotalAssets
                }));
            });

            Get(app, "/api/Tool/ToolUserBoughtPackage", c =>
            {
                var me = Me(c);
                if (me == null || me.Id != QInt(c, "UserIDx")) return Denied();
                var p = S.PackageOf(me);
                return Ok(new
                {
                    me.PaymentMethod, PaymentForPackage = me.PaidAmount ?? p.PackagePrice, PackageDisplayName = p.PackageDisplayName, PackageID = (int?)p.ToolAppPackageID,
                    strSubscriptionStart = me.SubscriptionStart.HasValue ? Date(me.SubscriptionStart.Value) : null,
                    strSubscriptionUpto = me.SubscriptionUpto.HasValue ? Date(me.SubscriptionUpto.Value) : null,
                    ToolCanBeAdded = (int?)p.TotalAssets, Is3MonthCompleted = (bool?)false
                });
            });

            Post(app, "/api/Tool/PrePayment", (c, b) =>
            {
                var me = Me(c);
                if (me == null || !string.Equals(me.UserName, Str(b, "UserName"), StringComparison.OrdinalIgnoreCase)) return Denied();
                var package = S.Seed.Packages.FirstOrDefault(p => p.ToolAppPackageID == Int(b, "PackageID") && p.Months > 0);
                if (package == null) return Fail("Unknown package.");
                if (package.ToolAppPackageID <= me.PackageId) return Fail("You already have this package.");
                var payment = new Payment { Id = S.NextId(), UserId = me.Id, PackageId = package.ToolAppPackageID, Method = Str(b, "PaymentMethod"), Amount = Str(b, "Amount"), Currency = Str(b, "Currency") };
                S.Payments.Add(payment);
                return Ok(payment.Id);
            });

            Post(app, "/api/Tool/PostPayment", (c, b) =>
            {
                var me = Me(c);
                if (me == null || !string.Equals(me.UserName, Str(b, "UserName"), StringComparison.OrdinalIgnoreCase)) return Denied();
                var payment = S.Payments.LastOrDefault(p => p.UserId == me.Id && p.PackageId == Int(b, "PackageID") && !p.Done);
                if (payment == null) return Fail("No payment was started for this package.");
                if (Str(b, "State") != "Purchased") return Fail("The purchase was not completed.");
                if (Blank(Str(b, "Id")) || S.Payments.Any(p => p.PurchaseId == Str(b, "Id"))) return Fail("This purchase has already been recorded.");
                var package = S.Seed.Packages.First(p => p.ToolAppPackageID == payment.PackageId);
                payment.Done = true; payment.PurchaseId = Str(b, "Id");
                me.PackageId = package.ToolAppPackageID; me.PaymentMethod = Str(b, "PaymentMethod"); me.PaidAmount = Str(b, "Amount");
                me.SubscriptionStart = DateTime.Now; me.SubscriptionUpto = DateTime.Now.AddMonths(package.Months);
                return Ok(new
                {
                    ToolCanBeAdded = package.TotalAssets, PackageName = me.PaymentMethod == "Apple" ? package.Apple : package.Google,
                    strSubscriptionUpto = Date(me.SubscriptionUpto.Value), PaidAmount = me.PaidAmount
                });
            });

            // Tools
            Get(app, "/api/devicenew/FetchDetailDevice", c =>
            {
                var me = Me(c);
                if (me == null || me.Id != QInt(c, "UserId")) return Denied();
                int size = Math.Max(QInt(c, "RecordPerPage"), 1), page = Math.Max(QInt(c, "PageIndex"), 0);
                return Ok(ToolsOf(me).Skip(page * size).Take(size).Select(x => ToolJson(c, x.tool, x.locked)));
            });

            Post(app, "/api/device/SaveToolAssetsImage", (c, b) =>
            {
                var me = Me(c);
                if (me == null || me.Id != Int(b, "OwnerUserID")) return Denied();
                Tool tool;
                if (Bool(b, "Tapped"))
                {
                    tool = S.Tools.FirstOrDefault(t => t.Id == Int(b, "Deviceasset_idx") && t.OwnerId == me.Id);
                    if (tool == null) return Fail("This tool was not found.");
                }
                else
                {
                    if (Bytes(b, "Deviceimage") == null) return Fail("Please take a picture of the tool.");
                    tool = new Tool { Id = S.NextId(), OwnerId = me.Id, Created = DateTime.Now };
                    S.Tools.Add(tool);
                }
                tool.Maker = Str(b, "Maker"); tool.ModelNumber = Str(b, "ModelNumber"); tool.SerialNumber = Str(b, "SerialNumber"); tool.Keyword = Str(b, "Keyword");
                tool.description = Str(b, "description"); tool.UniqueIdentification = Str(b, "UniqueIdentification");
                if (Bytes(b, "Deviceimage") is byte[] image) tool.ImageGuid = S.SaveImage(image);
                if (Bytes(b, "Receiptimage") is byte[] receipt) tool.ReceiptGuid = S.SaveImage(receipt);
                if (Int(b, "ReceiptImageType") is int type) tool.ReceiptImageType = (byte)type;
                return Ok(tool.Id);
            });

            Post(app, "/api/devicenew/DeleteAssetsImage", (c, b) =>
            {
                var me = Me(c);
                if (me == null) return Denied();
                var tool = S.Tools.FirstOrDefault(t => t.Id == QInt(c, "deviceAssetsID") && t.OwnerId == me.Id);
                if (tool == null) return Fail("This tool was not found.");
                S.Tools.Remove(tool);
                return Ok(True);
            });

            Post(app, "/api/tool/DeleteMutipleTool", (c, b) =>
            {
                var me = Me(c);
                if (me == null) return Denied();
                var ids = Ints(b, "DeviceAssetsIDs");
                if (ids.Count == 0 || ids.Any(id => !S.Tools.Any(t => t.Id == id && t.OwnerId == me.Id))) return Fail("Tool not deleted.");
                S.Tools.RemoveAll(t => ids.Contains(t.Id));
                return Ok(True);
            });

            Post(app, "/api/Tool/MulipleToolReport", (c, b) =>
            {
                var me = Me(c);
                if (me == null || me.Id != Int(b, "CreatedBy")) return Denied();
                var ids = Ints(b, "DeviceAssetsIDs");
                var tools = S.Tools.Where(t => ids.Contains(t.Id) && t.OwnerId == me.Id).ToList();
                var type = Int(b, "ReportType") ?? 0;
                if (tools.Count == 0 || tools.Count != ids.Distinct().Count()) return Fail("This tool was not found.");
                if (type == 3)
                {
                    if (tools.Any(t => !t.IsReported)) return Fail("This tool has not been reported lost or stolen.");
                    foreach (var t in tools)
                    {
                        t.ReportTypeId = 3;
                        var finders = S.Contacts.Where(x => x.ToolId == t.Id).Select(x => x.FromId).Distinct().ToList();
                        if (finders.Count > 0)
                            NewMail(me.Id, finders, 3, "Tool found", $"The owner of the {t.Maker} {t.ModelNumber} (serial {t.SerialNumber}) has got it back. Thank you for your help.");
                    }
                    return Ok(True);
                }
                if (type != 1 && type != 2) return Fail("Unknown report type.");
                if (tools.Any(t => t.IsReported)) return Fail("This tool has already been reported.");
                foreach (var t in tools)
                {
                    t.ReportTypeId = type; t.Latitude = Dec(b, "Latitude"); t.Longitude = Dec(b, "Longitude"); t.ReportDate = DateTime.Now;
                    if (type == 2)
                    {
                        var m = NewMail(me.Id, S.Users.Where(u => u.Id != me.Id).Select(u => u.Id), 4, "Stolen tool",
                            $"A {t.Keyword} {t.Maker} {t.ModelNumber} (serial {t.SerialNumber}) has been reported stolen. If you are offered it, please contact the owner through Dodgy Gear.");
                        m.ToName = "Tool users"; m.ImageGuid = t.ImageGuid; m.DeviceAssetsId = t.Id; m.Latitude = t.Latitude; m.Longitude = t.Longitude;
                    }
                }
                return Ok(True);
            });

            Post(app, "/api/Tool/EmailForTransferOwnership", (c, b) =>
            {
                var me = Me(c);
                if (me == null) return Denied();
                var tool = S.Tools.FirstOrDefault(t => t.Id == Int(b, "Deviceasset_idx") && t.OwnerId == me.Id);
                if (tool == null) return Fail("This tool was not found.");
                var to = S.Users.FirstOrDefault(u => string.Equals(u.Email, Str(b, "Email")?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (to == null) return new { ErrorCode = 1, ErrorMessage = "No account uses this e-mail address. Ask the new owner to register first.", Data = 0 };
                if (to == me) return new { ErrorCode = 1, ErrorMessage = "You already own this tool.", Data = 0 };
                tool.OwnerId = to.Id; tool.ReportTypeId = null;
                S.Send(to.Email, "A tool has been transferred to you", $"Dear {Str(b, "Fname")},\n{me.FullName} has transferred the {tool.Maker} {tool.ModelNumber} (serial {tool.SerialNumber}) to your account.");
                return Ok(1);
            });

            // Dodgy Gear
            Post(app, "/api/devicenew/FetchLostItemListForDoggyGearApp", (c, b) =>
            {
                var me = Me(c);
                if (me == null) return Denied();
                string keyword = Str(b, "Keyword")?.Trim(), serial = Str(b, "SerialNumber")?.Trim(), post = Str(b, "PostCode")?.Trim();
                bool has(string field, string part) => field?.Contains(part, StringComparison.OrdinalIgnoreCase) == true;
                int size = Math.Max(Int(b, "RecordPerPage") ?? 0, 1), page = Math.Max(Int(b, "PageIndex") ?? 0, 0);
                return Ok(S.Tools.Where(t => t.IsReported)
                    .Where(t => Blank(keyword) || has(t.Keyword, keyword) || has(t.Maker, keyword) || has(t.ModelNumber, keyword) || has(t.description, keyword) || has(t.SerialNumber, keyword))
                    .Where(t => Blank(serial) || has(t.SerialNumber, serial) || has(t.UniqueIdentification, serial))
                    .Where(t => Blank(post) || has(S.Users.First(u => u.Id == t.OwnerId).PostCode, post))
                    .OrderByDescending(t => t.ReportDate).Skip(page * size).Take(size).Select(t => LostJson(c, t, me)).ToList());
            });

            Post(app, "/api/Tool/DodgyGearContactOwner", (c, b) =>
            {
                var me = Me(c);
                if (me == null || me.Id != Int(b, "CreatedBy")) return Denied();
                var tool = S.Tools.FirstOrDefault(t => t.Id == Int(b, "DeviceAssetsId") && t.IsReported);
                if (tool == null) return Fail("This tool is no longer reported lost or stolen.");
                if (Blank(Str(b, "Name")) || Blank(Str(b, "MobileNumber"))) return Fail("Please enter your name and mobile number.");
                var contact = new Contact
                {
                    Id = S.NextId(), ToolId = tool.Id, FromId = me.Id, Name = Str(b, "Name"), MobileNumber = Str(b, "MobileNumber"), Note = Str(b, "Note"),
                    Latitude = Dec(b, "Latitude"), Longitude = Dec(b, "Longitude"), ImageGuid = tool.ImageGuid, Created = DateTime.Now
                };
                S.Contacts.Add(contact);
                var m = NewMail(me.Id, new[] { tool.OwnerId }, 1, "Someone has seen your tool",
                    $"{contact.Name} ({contact.MobileNumber}) has news of your {tool.Maker} {tool.ModelNumber}. {contact.Note}");
                m.PrimaryID = contact.Id; m.DeviceAssetsId = tool.Id; m.ImageGuid = tool.ImageGuid; m.Latitude = contact.Latitude; m.Longitude = contact.Longitude;
                return Ok(True);
            });

            Get(app, "/api/Tool/DetailsToolFoundContact", c =>
            {
                var me = Me(c);
                if (me == null) return Denied();
                var x = S.Contacts.FirstOrDefault(k => k.Id == QInt(c, "ToolFoundID"));
                var tool = S.Tools.FirstOrDefault(t => t.Id == x?.ToolId);
                if (x == null || (x.FromId != me.Id && tool?.OwnerId != me.Id)) return Fail("Not found.");
                return Ok(new { ContactBy = x.FromId, DeviceAssetsId = x.ToolId, CreatedBy = x.FromId, x.Name, x.MobileNumber, x.Note, x.Latitude, x.Longitude, ImageUniqueID = x.ImageGuid, strCreatedDate = Date(x.Created) });
            });

            // Messages
            Get(app, "/api/devicenew/GetDeviceMessages", c =>
            {
                var me = Me(c);
                if (me == null || me.Id != QInt(c, "UserId")) return Denied();
                int size = Math.Max(QInt(c, "RecordPerPage"), 1), page = Math.Max(QInt(c, "PageIndex"), 0);
                var list = QInt(c, "type") == 0
                    ? S.Mails.Where(m => m.ToIds.Contains(me.Id) && !m.DeletedBy.Contains(me.Id))
                    : S.Mails.Where(m => m.FromId == me.Id && !m.DeletedBySender);
                return Ok(list.OrderByDescending(m => m.Id).Skip(page * size).Take(size).Select(m => MailJson(c, m, me)).ToList());
            });

            Get(app, "/api/devicenew/GetUnreadMessageCount", c =>
            {
                var me = Me(c);
                if (me == null || me.Id != QInt(c, "UserID")) return Denied();
                return Ok(Str(S.Mails.Count(m => m.ToIds.Contains(me.Id) && !m.DeletedBy.Contains(me.Id) && !m.ReadBy.Contains(me.Id)).ToString()));
            });

            Get(app, "/api/Tool/GetMessageDetails", c =>
            {
                var me = Me(c);
                if (me == null) return Denied();
                var m = S.Mails.FirstOrDefault(x => x.Id == QInt(c, "InMailID") && (x.ToIds.Contains(me.Id) || x.FromId == me.Id));
                return m == null ? Fail("Message not found.") : Ok(MailJson(c, m, me));
            });

            Get(app, "/api/Common/UpdateMessageReadStatus", c =>
            {
                var me = Me(c);
                if (me == null) return Denied();
                var m = S.Mails.FirstOrDefault(x => x.Id == QInt(c, "MailID") && x.ToIds.Contains(me.Id));
                if (m == null) return Fail("Message not found.");
                m.ReadBy.Add(me.Id);
                return Ok(True);
            });

            // id is 1 (inbox) or 2 (sent) followed by the MailID.
            Post(app, "/api/devicenew/DeleteMessage", (c, b) =>
            {
                var me = Me(c);
                if (me == null) return Denied();
                var id = Q(c, "id");
                var m = id.Length > 1 && int.TryParse(id.Substring(1), out var mailId) ? S.Mails.FirstOrDefault(x => x.Id == mailId) : null;
                if (id.StartsWith('1') && m != null && m.ToIds.Contains(me.Id)) m.DeletedBy.Add(me.Id);
                else if (id.StartsWith('2') && m != null && m.FromId == me.Id) m.DeletedBySender = true;
                else return Fail("Message not found.");
                return Ok(True);
            });

            Post(app, "/api/support/SupportMessage", (c, b) =>
            {
                var me = Me(c);
                if (me == null || me.Id != Int(b, "CreatedBy")) return Denied();
                if (Blank(Str(b, "Description"))) return Fail("Please enter a description.");
                var subject = Int(b, "Subject") == 3 ? "Feed-back" : "Issue";
                var picture = Bytes(b, "BugPicture");
                S.Support.Add(new { UserId = me.Id, Subject = subject, Description = Str(b, "Description"), DeviceType = Str(b, "DeviceType"), Picture = picture });
                var m = NewMail(me.Id, Array.Empty<int>(), 0, subject, Str(b, "Description"));
                m.ToName = "Support"; m.ImageGuid = S.SaveImage(picture);
                S.Send("support", $"{subject} from {me.UserName} ({Str(b, "DeviceType")})", Str(b, "Description") + (picture == null ? "" : $"\nScreenshot: {picture.Length} bytes"));
                return Ok(True);
            });

            Post(app, "/api/Tool/SendUserFeedBack", (c, b) =>
            {
                var me = Me(c);
                if (me == null || me.Id != Int(b, "UserID")) return Denied();
                if (Blank(Str(b, "FeedBackData"))) return Fail("Please enter your feedback.");
                S.Feedback.Add(new { UserId = me.Id, Text = Str(b, "FeedBackData"), Date = DateTime.Now });
                S.Send("support", $"Feedback from {me.UserName}", Str(b, "FeedBackData"));
                return Ok(True);
            });

            // Vehicles
            Post(app, "/api/devicenew/VechicleNo", (c, b) => Me(c) == null ? Denied() : Ok(null));

            Post(app, "/api/tool/SaveDodgyVehicleReport", (c, b) =>
            {
                var me = Me(c);
                if (me == null || me.Id != Int(b, "CreatedBy")) return Denied();
                S.VehicleReports.Add(new
                {
                    UserId = me.Id, Registration = Str(b, "RegistrationNumber")?.ToUpperInvariant(), Notes = Str(b, "Notes"), Stolen = Bool(b, "Stolen"), TaxExpired = Bool(b, "TaxExpired"),
                    Latitude = Dec(b, "Latitude"), Longitude = Dec(b, "Longitude"), Image = S.SaveImage(Bytes(b, "Vehicleimage")), IsManualIdentify = Bool(b, "IsManualIdentify"), Date = DateTime.Now
                });
                return Ok(True);
            });
        }
    }
}

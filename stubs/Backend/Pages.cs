// Stands in for the app's web pages (images, tools PDF, referral, user guide, video) and the vehicle-data service.
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Backend
{
    public static partial class BackendServer
    {
        static void MapPages(WebApplication app)
        {
            // {site} is the web site's folder name, which the app writes into its links.
            app.MapGet("/{site}/common/RenderImageFromGuid", (HttpContext c) =>
            {
                var id = Q(c, "id");
                byte[] image;
                lock (S.Gate) S.Images.TryGetValue(id.Substring(id.LastIndexOf('_') + 1), out image);
                if (image == null) return Results.NotFound();
                var type = image.Length > 3 && image[0] == 0x89 && image[1] == 'P' ? "image/png" : image.Length > 2 && image[0] == 'G' && image[1] == 'I' ? "image/gif" : "image/jpeg";
                return Results.File(image, type);
            });

            app.MapGet("/{site}/common/tooluserpdf", (HttpContext c) =>
            {
                string title; List<string> lines;
                lock (S.Gate)
                {
                    var user = S.Users.FirstOrDefault(u => u.Id == QInt(c, "Owneruserid") && string.Equals(u.UserName, Q(c, "Username"), StringComparison.OrdinalIgnoreCase));
                    var token = Decrypt(Q(c, "token"));
                    if (user == null || token == null || !S.Sessions.TryGetValue(token, out var id) || id != user.Id)
                        return Results.Content(Html("Link expired", "<p>This link is no longer valid. Please open it again from the app.</p>"), "text/html", Encoding.UTF8, 401);
                    title = $"Tools registered to {user.FullName} ({user.UserName}) on {Date(DateTime.Now)}";
                    lines = ToolsOf(user).SelectMany((x, i) => new[]
                    {
                        $"{i + 1}. {x.tool.Keyword} - {x.tool.Maker} {x.tool.ModelNumber}",
                        $"    Serial: {x.tool.SerialNumber}   Unique ID: {x.tool.UniqueIdentification}   Receipt: {(x.tool.ReceiptGuid == null ? "no" : "yes")}" +
                            (x.tool.IsReported ? $"   Reported {S.Seed.ReportTypes.First(r => r.Value == x.tool.ReportTypeId).Text.ToLowerInvariant()} {Date(x.tool.ReportDate.Value)}" : ""),
                        $"    {x.tool.description}"
                    }).ToList();
                    if (lines.Count == 0) lines.Add("No tools registered.");
                }
                return Results.File(Pdf(title, lines), "application/pdf", "tools.pdf");
            });

            app.MapGet("/{site}/Home/TackReferal", (HttpContext c) =>
            {
                var link = $"{Web(c)}?ref={WebUtility.UrlEncode(Q(c, "UserID"))}";
                return Results.Content(Html("Refer a friend", $"<p>Hello {WebUtility.HtmlEncode(Q(c, "FName"))},</p><p>Invite a friend to register their tools. Share this link with them:</p><p><b>{WebUtility.HtmlEncode(link)}</b></p>"), "text/html");
            });

            app.MapGet("/{site}/Home/userguideapp", (HttpContext c) =>
            {
                var dark = Q(c, "IsInDarkMode") == "true";
                var body = "<h2>Register a tool</h2><p>Open Tools and equipment, tap +, take a picture of the tool and, if you wish, of its receipt. Fill in the make, model and serial number, review and save.</p>" +
                           "<h2>Report a tool lost or stolen</h2><p>Open the tool and tap Report, or tick several tools and tap Report. Stolen tools are shown to every user in Dodgy Gear.</p>" +
                           "<h2>Dodgy Gear</h2><p>Search reported tools by keyword or scan a serial number. Contact the owner from the tool's page.</p>" +
                           "<h2>Suspicious vehicles</h2><p>From Home, photograph a vehicle or type its registration to report it.</p>";
                return Results.Content(Html("User guide", body, dark), "text/html");
            });

            app.MapGet("/{site}/home/HowToVideoToolRegister", () =>
                Results.Content(Html("How to use the app", "<ol><li>Register your account and set your password.</li><li>Add your tools with pictures and serial numbers.</li><li>Report lost or stolen tools and check Dodgy Gear before buying used tools.</li></ol>"), "text/html"));

            // Vehicle-data service: VehicleData, VehicleTaxData and VdiCheckFull, looked up by key_VRM.
            app.MapGet("/api/datapackage/{package}", (HttpContext c, string package) =>
            {
                var vrm = Q(c, "key_VRM").Replace(" ", "").ToUpperInvariant();
                var v = S.Seed.Vehicles.FirstOrDefault(x => x.Registration == vrm);
                if (v == null) return Results.Json(new { Response = new { StatusCode = "KeyNotFound", StatusMessage = "No vehicle has this registration." } }, Out);
                return Results.Json(new
                {
                    Response = new
                    {
                        StatusCode = "Success", StatusMessage = "Success",
                        DataItems = new
                        {
                            VehicleRegistration = new { Vrm = v.Registration, v.Make, v.Model, v.Colour },
                            VehicleStatus = new { MotVed = new { v.VedExpiryDate, VedCurrentlyValid = DateTime.ParseExact(v.VedExpiryDate, "dd.MM.yyyy", CultureInfo.InvariantCulture) >= DateTime.Today } },
                            Stolen = (bool?)v.Stolen
                        }
                    }
                }, Out);
            });
        }

        static string Html(string title, string body, bool dark = false) =>
            $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><meta name=\"viewport\" content=\"width=device-width\"><title>{title}</title>" +
            $"<style>body{{font-family:sans-serif;margin:1em;{(dark ? "background:#000;color:#eee" : "background:#fff;color:#111")}}}</style></head><body><h1>{title}</h1>{body}</body></html>";

        /// <summary>Reverses the app's Helpers/EncryptString (AES-CBC, key and IV from PBKDF2-SHA1 of the same pass phrase and salt); null when it does not decrypt.</summary>
        static string Decrypt(string cipherText)
        {
            try
            {
                var keyBytes = Rfc2898DeriveBytes.Pbkdf2("ToolRegisterPdfLink", Encoding.UTF8.GetBytes("ToolRegisterSalt"), 1000, HashAlgorithmName.SHA1, 48);
                using var aes = Aes.Create();
                aes.Key = keyBytes[..32];
                aes.IV = keyBytes[32..];
                var cipher = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
            }
            catch (Exception) { return null; }
        }

        /// <summary>A plain PDF: a title and lines of text in Helvetica, 48 lines a page.</summary>
        static byte[] Pdf(string title, List<string> lines)
        {
            static string Esc(string s) => new string((s ?? "").Select(ch => ch > 255 ? '?' : ch).ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var pages = lines.Chunk(48).ToList();
            var objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>" };
            var kids = new List<string>();
            foreach (var (page, n) in pages.Select((p, i) => (p, i)))
            {
                var text = new StringBuilder("BT /F1 10 Tf 40 800 Td 14 TL ");
                if (n == 0) text.Append($"/F1 13 Tf ({Esc(title)}) Tj T* T* /F1 10 Tf ");
                foreach (var line in page) text.Append($"({Esc(line)}) Tj T* ");
                text.Append($"ET BT /F1 8 Tf 40 30 Td (Page {n + 1} of {pages.Count}) Tj ET");
                objects.Add($"<< /Length {text.Length} >>\nstream\n{text}\nendstream");
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count} 0 R >>");
                kids.Add($"{objects.Count} 0 R");
            }
            objects[1] = $"<< /Type /Pages /Kids [{string.Join(" ", kids)}] /Count {kids.Count} >>";
            var latin1 = Encoding.Latin1;
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(latin1.GetByteCount(pdf.ToString()));
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = latin1.GetByteCount(pdf.ToString());
            pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            foreach (var o in offsets) pdf.Append($"{o:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return latin1.GetBytes(pdf.ToString());
        }
    }
}

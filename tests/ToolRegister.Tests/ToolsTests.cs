/*
 * Drives the tools and equipment screens end to end through the headless phone: adding, editing,
 * reporting, finding, deleting, transferring and sharing tools, plus the subscription allowance,
 * receipt viewer, scanner and PDF link. Each test creates accounts and seeds tools straight into
 * the in-memory Store. It then taps and types on the rendered screen text and checks both that
 * text and the Store afterwards. Store reads and writes made directly by the tests are done under
 * Store.Gate. The helpers at the end log in, open the list, open one tool or its transfer popup,
 * and tick a tool's check box by its position on screen.
 */
using System;
using System.IO;
using System.Linq;
using Backend;
using ToolRegister.ViewModels;
using ToolRegister.Views;
using Xamarin.Essentials;
using Xunit;

namespace ToolRegister.Tests
{
    public class ToolsTests : AppTest
    {
        [Fact]
        public void AddingAToolWithAReceiptSavesItAndListsIt()
        {
            var me = NewAccount();
            OpenTools(me);
            // The list starts empty, so the view model's status text holds the no-tools message
            // before anything is added.
            Assert.Equal("No tools added", ViewModel<ToolsAndEquipmentViewModel>().AwaitResult);
            // Each picture file is supplied with a photo command just before the tap that takes
            // it: first the tool picture, then the receipt.
            Do("photo " + Picture("tool"));
            Tap("\\uf0fe");
            Do("photo " + Picture("receipt"));
            Tap("Take Receipt Image");
            Assert.IsType<ToolsDetails>(CurrentPage);
            Type("Make", "Makita");
            Type("Model", "DHP482");
            Type("Serial", "SN-1");
            Tap("Select tool type");
            Tap("Saw");
            Type("Unique ID", "UID-1");
            Type("Description", "Blue drill");
            // Review shows the entered values as read-only entries before Save commits them.
            var review = Tap("Review");
            Assert.IsType<ToolReview>(CurrentPage);
            Assert.Contains("entry (Make) \"Makita\" (read-only)", review);
            var list = Tap("Save");
            Assert.IsType<ToolsAndEquipment>(CurrentPage);
            // The saved list renders pictures through an image URL by guid, so that path appears
            // in the list text.
            Assert.Contains("/RenderImageFromGuid", list);
            // Single also checks that exactly one tool was stored for the account; the tuple
            // compares every field typed above, with the receipt image type expected as 2.
            var tool = ToolsOf(me).Single();
            Assert.Equal(("Makita", "DHP482", "SN-1", "Saw", "UID-1", "Blue drill", (byte?)2),
                (tool.Maker, tool.ModelNumber, tool.SerialNumber, tool.Keyword, tool.UniqueIdentification, tool.description, tool.ReceiptImageType));
            // Both image blobs must match their source files byte for byte, under the guids
            // recorded on the tool.
            Assert.Equal(File.ReadAllBytes(Picture("tool")), Store.Images[tool.ImageGuid]);
            Assert.Equal(File.ReadAllBytes(Picture("receipt")), Store.Images[tool.ReceiptGuid]);
        }

        [Fact]
        public void ListShowsOnlyMyToolsWithTheirReports()
        {
            var me = NewAccount();
            // Seeding with reported 2 gives a stolen tool, matching the type ids the reporting
            // test checks (1 lost, 2 stolen).
            var stolen = Seed(me, "Bosch", reported: 2);
            var plain = Seed(me, "Dewalt");
            // A tool of another account must not appear in this list.
            var other = Seed(NewAccount(), "Hilti");
            var list = OpenTools(me);
            Assert.Contains(stolen.ImageGuid, list);
            Assert.Contains(plain.ImageGuid, list);
            Assert.DoesNotContain(other.ImageGuid, list);
            Assert.Contains("label \"Stolen\"", list);
            // ImageList holds one entry per own tool, two here.
            Assert.Equal(2, ViewModel<ToolsAndEquipmentViewModel>().ImageList.Count);
        }

        [Fact]
        public void ToolsPastTheAllowanceAskForAnUpgrade()
        {
            var me = NewAccount();
            var tools = Enumerable.Range(1, 4).Select(i => Seed(me, "Make" + i)).ToList();
            OpenTools(me);
            Assert.Equal(3, Preferences.Get("TotalTools", 0));
            var alert = Tap("\\uf0fe");
            Assert.Contains("\"Please upgrade your subscription.\"", alert);
            Answer("OK");
            Assert.IsType<PaymentPage>(CurrentPage);

            // Only the fourth tool has IsEnable true; tapping it asks for a purchase, while the
            // first tool opens its details normally.
            OpenTools(me);
            Assert.Equal(new[] { false, false, false, true }, ViewModel<ToolsAndEquipmentViewModel>().ImageList.Select(t => t.IsEnable));
            OpenTool(tools[0]);
            Assert.IsType<ToolsDetails>(CurrentPage);
            Do("back");
            var confirm = OpenTool(tools[3]);
            Assert.Contains("\"To use this tool, please upgrade your subscription.\"", confirm);
            Answer("Purchase");
            Assert.IsType<PaymentPage>(CurrentPage);
        }

        [Fact]
        public void EditingAToolSavesTheChanges()
        {
            var me = NewAccount();
            var tool = Seed(me, "Bosch");
            // The picture guid is kept to check that editing leaves the image untouched.
            var image = tool.ImageGuid;
            OpenTools(me);
            OpenTool(tool);
            Type("Make", "Hilti");
            Type("Serial", "NEW-1");
            // Tapping the current type Drill opens the type choice so that Grinder can be picked.
            Tap("Drill");
            Tap("Grinder");
            var review = Tap("Review");
            Assert.Contains("entry (Make) \"Hilti\" (read-only)", review);
            Tap("Save");
            Assert.IsType<ToolsAndEquipment>(CurrentPage);
            // The seeded record itself is read here and must show the saved values; Single shows
            // the edit did not add a copy.
            Assert.Equal(("Hilti", "NEW-1", "Grinder", image), (tool.Maker, tool.SerialNumber, tool.Keyword, tool.ImageGuid));
            Assert.Single(ToolsOf(me));
        }

        [Theory]
        [InlineData("Lost", 1, "lost. It will now appear on Dodgy Gear”\"")]
        [InlineData("Stolen", 2, "stolen. It will now appear on Dodgy Gear. A notification has been sent”\"")]
        public void ReportingOneToolPutsItOnDodgyGear(string type, int id, string message)
        {
            var me = NewAccount();
            var tool = Seed(me, "Bosch");
            OpenTools(me);
            OpenTool(tool);
            // A location fix is supplied before reporting, and the same coordinates must come back
            // as decimals on the tool.
            Do("location 52.25 -1.5");
            Tap("Report");
            var alert = Tap(type);
            Assert.Contains("\"“You have reported your tool as ", alert);
            Assert.Contains(message, alert);
            Answer("OK");
            Assert.IsType<ToolsAndEquipment>(CurrentPage);
            Assert.Equal((id, 52.25m, -1.5m), (tool.ReportTypeId, tool.Latitude, tool.Longitude));
        }

        [Fact]
        public void ReportingSelectedToolsReportsThemAll()
        {
            var me = NewAccount();
            var a = Seed(me, "Bosch");
            var b = Seed(me, "Dewalt");
            OpenTools(me);
            Tick(a);
            // Once tools are ticked, the list shows a Report button that reports every ticked tool
            // with the one chosen type.
            var list = Tick(b);
            Assert.Contains("button \"Report\"", list);
            Tap("Report");
            var alert = Tap("Stolen");
            Assert.Contains("It will now appear on Dodgy Gear. A notification has been sent", alert);
            Answer("OK");
            Assert.Equal(new int?[] { 2, 2 }, new[] { a.ReportTypeId, b.ReportTypeId });
            Assert.Contains("label \"Stolen\"", Screen);
        }

        [Fact]
        public void ReportingAnAlreadyReportedToolIsRefused()
        {
            var me = NewAccount();
            var lost = Seed(me, "Bosch", reported: 1);
            var plain = Seed(me, "Dewalt");
            OpenTools(me);
            // Putting an already lost tool into the selection makes the report fail at once: no
            // popup is left open and the other tool stays unreported.
            Tick(lost);
            Tick(plain);
            var alert = Tap("Report");
            Assert.Contains("\"This tool has already been reported.\"", alert);
            Answer("OK");
            Assert.Null(CurrentPopup);
            Assert.Null(plain.ReportTypeId);
        }

        [Fact]
        public void MarkingAReportedToolFound()
        {
            var me = NewAccount();
            var tool = Seed(me, "Bosch", reported: 2);
            OpenTools(me);
            OpenTool(tool);
            var alert = Tap("Found");
            Assert.Contains("\"You have confirmed your tool has been found.\"", alert);
            Answer("OK");
            Assert.IsType<ToolsAndEquipment>(CurrentPage);
            // Marking a stolen tool found stores report type 3 and returns to the list.
            Assert.Equal(3, tool.ReportTypeId);
        }

        [Fact]
        public void DeletingOneToolAsksFirst()
        {
            var me = NewAccount();
            var tool = Seed(me, "Bosch");
            OpenTools(me);
            OpenTool(tool);
            Assert.Contains("\"Are you sure you want to delete this tool?\"", Tap("Delete"));
            // Answering No keeps the details page and the tool; the second attempt, answered Yes,
            // deletes it and removes its picture from the list.
            Answer("No");
            Assert.IsType<ToolsDetails>(CurrentPage);
            Assert.Single(ToolsOf(me));
            Tap("Delete");
            Assert.Contains("\"Tool deleted successfully.\"", Answer("Yes"));
            var list = Answer("OK");
            Assert.IsType<ToolsAndEquipment>(CurrentPage);
            Assert.Empty(ToolsOf(me));
            Assert.DoesNotContain(tool.ImageGuid, list);
        }

        [Fact]
        public void DeletingSelectedToolsFromTheList()
        {
            var me = NewAccount();
            var a = Seed(me, "Bosch");
            var b = Seed(me, "Dewalt");
            var kept = Seed(me, "Hilti");
            OpenTools(me);
            Tick(a);
            Tick(kept);
            Tap("\\uf0fe");
            Answer("OK");
            Do("back");
            Tick(a);
            // The selection deletes both ticked tools and keeps the third, which still opens
            // normally afterwards.
            Assert.Contains("button \"Delete\"", Tick(b));
            Assert.Contains("\"Do you want to delete these tools?\"", Tap("Delete"));
            Assert.Contains("\"Tool deleted successfully.\"", Answer("Yes"));
            var list = Answer("OK");
            Assert.Equal(new[] { kept.Id }, ToolsOf(me).Select(t => t.Id));
            Assert.DoesNotContain(a.ImageGuid, list);
            Assert.Contains(kept.ImageGuid, list);
            OpenTool(kept);
            Assert.IsType<ToolsDetails>(CurrentPage);
        }

        [Fact]
        public void ServerRefusalsAreShownAsAlerts()
        {
            var me = NewAccount();
            var a = Seed(me, "Bosch");
            var b = Seed(me, "Dewalt");
            OpenTools(me);
            OpenTool(a);
            // The record changes in the Store after the details page has loaded, so reporting is
            // still offered. The refusal then appears as an Error alert, and the stored type stays
            // 1.
            a.ReportTypeId = 1;
            Tap("Report");
            Assert.Contains("-- alert \"Error\": \"This tool has already been reported.\"", Tap("Stolen"));
            Answer("OK");
            Assert.Equal(1, a.ReportTypeId);
            Do("back");
            Tick(b);
            // Removing b from the Store while it stays ticked in the list makes the delete come
            // back as not deleted.
            lock (Store.Gate)
                Store.Tools.Remove(b);
            Tap("Delete");
            Assert.Contains("\"Tool not deleted.\"", Answer("Yes"));
        }

        [Fact]
        public void TransferringAToolMovesItToTheNewOwner()
        {
            var me = NewAccount();
            var buyer = UserOf(NewAccount());
            var tool = Seed(me, "Bosch");
            OpenTransfer(me, tool);
            // A malformed address keeps the transfer popup open with a validation message.
            Type("Email", "abc");
            var popup = Tap("Confirm");
            Assert.Contains("Please enter Email", popup);
            Assert.IsType<Popups.TransferOwnershipPopup>(CurrentPopup);
            Type("Email", buyer.Email);
            var alert = Tap("Confirm");
            Assert.Contains("\"Transferred successfully.\"", alert);
            Answer("OK");
            // A registered address moves ownership to the buyer, and a mail naming the tool goes
            // to the buyer.
            Assert.Equal(buyer.Id, tool.OwnerId);
            Assert.Contains(Store.Outbox, l => l.To == buyer.Email && l.Body.Contains("Bosch"));
        }

        [Fact]
        public void TransferToAnUnknownEmailShowsTheServersAnswer()
        {
            var me = NewAccount();
            var tool = Seed(me, "Bosch");
            OpenTransfer(me, tool);
            // An address with no account shows the server's message, and the tool keeps its owner
            // and the details page.
            Type("Email", "nobody@example.com");
            var alert = Tap("Confirm");
            Assert.Contains("\"No account uses this e-mail address. Ask the new owner to register first.\"", alert);
            Answer("OK");
            Assert.IsType<ToolsDetails>(CurrentPage);
            Assert.Equal(UserOf(me).Id, tool.OwnerId);
        }

        [Fact]
        public void RetakingThePicturesSavesTheNewOnes()
        {
            var me = NewAccount();
            var tool = Seed(me, "Bosch");
            OpenTools(me);
            OpenTool(tool);
            Tap("Review");
            // Retake picture followed by Tool or Receipt chooses which picture the supplied photo
            // replaces; the review shows the new tool picture by its file path.
            Tap("Retake picture");
            Do("photo " + Picture("retaken"));
            var review = Tap("Tool");
            Assert.Contains("image \"" + Picture("retaken") + "\"", review);
            Tap("Retake picture");
            Do("photo " + Picture("receipt"));
            Assert.Contains("button \"View receipt image\"", Tap("Receipt"));
            Tap("Save");
            Assert.IsType<ToolsAndEquipment>(CurrentPage);
            Assert.Equal(File.ReadAllBytes(Picture("retaken")), Store.Images[tool.ImageGuid]);
            Assert.Equal(File.ReadAllBytes(Picture("receipt")), Store.Images[tool.ReceiptGuid]);
        }

        [Fact]
        public void ScanningFillsTheSerialNumber()
        {
            var me = NewAccount();
            var tool = Seed(me, "Bosch");
            OpenTools(me);
            OpenTool(tool);
            // The scanner opens from a tap area with empty text, found by its number in the screen
            // listing.
            Do("tap " + Phone.Screen.Items.First(i => i.Text == "tap area \"\"").Number);
            Assert.Equal("Scan QR code", CurrentPage.Title);
            // The scan returns to the details page with the code in the serial entry.
            var details = Do("scan QR-778899");
            Assert.IsType<ToolsDetails>(CurrentPage);
            Assert.Contains("entry (Serial) \"QR-778899\"", details);
        }

        [Fact]
        public void ReceiptButtonShowsTheReceipt()
        {
            var me = NewAccount();
            var tool = Seed(me, "Bosch", receipt: true);
            // A 600000-byte random picture from a fixed seed gives a large, repeatable receipt in
            // the Store.
            var photo = new byte[600000];
            new Random(1).NextBytes(photo);
            lock (Store.Gate)
                Store.Images[tool.ReceiptGuid] = photo;
            OpenTools(me);
            OpenTool(tool);
            Tap("Review");
            Tap("View receipt image");
            Assert.IsType<ReceiptImage>(CurrentPage);
            // The receipt page loads the image through a URI naming the receipt guid, and fetching
            // that URI must return the same bytes.
            var source = Assert.IsType<Xamarin.Forms.UriImageSource>(ViewModel<ReceiptImageViewModel>().Imagedata);
            Assert.Contains(tool.ReceiptGuid, source.Uri.ToString());
            Assert.Equal(photo, ViewModel<ReceiptImageViewModel>().getImageFromUrl(source.Uri.ToString()));
        }

        [Fact]
        public void PdfExportOpensTheToolsLinkWithTheSessionToken()
        {
            var me = NewAccount();
            Seed(me, "Bosch");
            OpenTools(me);
            var screen = Tap("\\uf1c1");
            // The link is taken from the last browser line the phone logged.
            var link = screen.Split('\n').Select(l => l.Trim()).Last(l => l.StartsWith("-- phone: Browser: ")).Substring("-- phone: Browser: ".Length);
            var token = Helpers.Settings.AccessToken;
            // The URL carries the encrypted access token, while the Store's session table is keyed
            // by the plain token and maps it to the owner.
            Assert.Equal($"{TestServer.Url}uwatch/common/tooluserpdf?Owneruserid={UserOf(me).Id}&token={Helpers.EncryptString.Encrypt(token)}&Username={me.UserName}", link);
            lock (Store.Gate)
                Assert.Equal(UserOf(me).Id, Store.Sessions[token]);
        }

        [Fact]
        public void LostToolDetailsCanBeShared()
        {
            // The tool belongs to another account and is reported lost, so a different user opens
            // it from the home page by its picture guid.
            var tool = Seed(NewAccount(), "Metabo", reported: 1);
            Home(NewAccount());
            OpenItem(tool.ImageGuid);
            Tap("Share");
            var shared = Tap("Share tool details");
            Assert.Contains("-- phone: Share: Share tool details", shared);
            Assert.Contains("Maker: Metabo", shared);
            // The shared text includes the Drill type that seeded tools carry, as the edit test
            // also relies on.
            Assert.Contains("Tool Type: Drill", shared);
        }

        // ---- helpers -------------------------------------------------------------------------------

        /// <summary>Logs the account (a new one when none is given) in and opens the tools list from the home page.</summary>
        string OpenTools((string UserName, string Password) me = default)
        {
            // A default tuple has a null UserName, which is what selects a fresh account.
            Home(me.UserName == null ? NewAccount() : me);
            var list = Tap("Tools and equipment");
            Assert.IsType<ToolsAndEquipment>(CurrentPage);
            return list;
        }

        /// <summary>Taps the tool's picture in the list.</summary>
        string OpenTool(Tool tool) => Tap(tool.ImageGuid);

        /// <summary>
        /// Reaches the transfer popup through Report, Sold and Transfer ownership with the name
        /// already filled in, leaving only the email to type.
        /// </summary>
        void OpenTransfer((string UserName, string Password) me, Tool tool)
        {
            OpenTools(me);
            OpenTool(tool);
            Tap("Report");
            Tap("Sold");
            Tap("Transfer ownership");
            Type("Name", "Bob");
        }

        /// <summary>Ticks the tool's check box in the list.</summary>
        string Tick(Tool tool)
        {
            // The check box is the screen item numbered right after the tool's picture, so this
            // depends on that layout order.
            var picture = Phone.Screen.Items.First(i => i.Text.Contains(tool.ImageGuid));
            return Do("tap " + (picture.Number + 1));
        }

        static System.Collections.Generic.List<Tool> ToolsOf((string UserName, string Password) account)
        {
            // ToList runs inside the lock, so the filtered copy is taken while Store.Gate is held.
            lock (Store.Gate)
                return Store.Tools.Where(t => t.OwnerId == UserOf(account).Id).ToList();
        }

    }
}

// Stand-in for Xamarin.Essentials Share: records the text or file the app shares.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Share
    {
        /// <summary>
        /// Only records the request here, whereas Xamarin.Essentials opens the platform's share
        /// sheet.
        /// </summary>
        public static Task RequestAsync(ShareTextRequest request)
        {
            DeviceRequests.Add("Share: " + request.Title + "\n" + request.Text);
            return Task.CompletedTask;
        }

        public static Task RequestAsync(ShareFileRequest request)
        {
            DeviceRequests.Add("Share file: " + request.Title + "\n" + request.File.FullPath);
            return Task.CompletedTask;
        }
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }

        public string Text { get; set; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }

        public ShareFile File { get; set; }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }
    }
}

/*
 * Shows a receipt image, taken from the navigation parameters as either raw bytes or a URL string.
 * OnNavigatedTo uses the "image" byte array when one is passed and falls back to "imageUrl"
 * otherwise, then publishes the result through the bindable Imagedata property. ReadFully and
 * getImageFromUrl form a separate download path: getImageFromUrl makes a blocking web request and
 * hands the response stream to ReadFully, which copies it into a byte array.
 */
using System.Net;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.IO;
using Xamarin.Forms;
using ToolRegister.Resources;

namespace ToolRegister.ViewModels
{
    public class ReceiptImageViewModel : ViewModelBase
    {
 
        private ImageSource imagedata;
        public ImageSource Imagedata
        {
            get { return imagedata; }
            set { SetProperty(ref imagedata, value, "Imagedata"); }
        }
        public ReceiptImageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService): base(navigationService, pageDialogService, dialogService)
        {
            Title = Resources.AppResources.Image;
            
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
              
                var byteArray = parameters["image"] as byte[];
                var url = parameters["imageUrl"] as string;
                if (byteArray == null)
                {
                    // A string converts implicitly to an ImageSource: Xamarin.Forms loads an
                    // absolute URI as a remote image and treats any other text as a file name.
                    Imagedata = url;
                }
                else
                {
                    // The factory builds a new MemoryStream over the same array each time the
                    // image is loaded, so the source can be read more than once.
                    Imagedata = ImageSource.FromStream(() => new MemoryStream(byteArray));
                }

            }
            catch (Exception ex)
            { }
        }
        public static byte[] ReadFully(Stream input)
        {
            // Each Read returns at most 16384 bytes, and a return of 0 ends the loop. For example,
            // a 40,000-byte stream can arrive as writes of 16384, 16384 and 7232 bytes.
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        public  byte[] getImageFromUrl(string url)
        {
            
            HttpWebResponse httpWebReponse = null;
            byte[] imageData = null;
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebReponse = (HttpWebResponse)httpWebRequest.GetResponse();
            // The method returns null unless the response reports 200 OK.
            if (httpWebRequest.HaveResponse && httpWebReponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                using (BinaryReader binaryReader = new BinaryReader(httpWebReponse.GetResponseStream()))
                {
                    // Reads the whole body, however long the image is.
                    imageData = ReadFully(binaryReader.BaseStream);
                    binaryReader.Close();
                }
            }
            return imageData;
        }
    }
}

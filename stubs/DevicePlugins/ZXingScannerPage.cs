// Stand-in for ZXing.Net.Mobile.Forms: a scanner page that reads the text the host delivers.
using Xamarin.Forms;
using ZXing;

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerPage : ContentPage
    {
        // The scanner page on screen, for the host to deliver a scanned text to.
        public static ZXingScannerPage Current { get; private set; }

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; }

        // Called by the host: the camera read this text as a QR code.
        public void Scan(string text)
        {
            if (IsScanning)
            {
                OnScanResult?.Invoke(new Result(text, null, null, BarcodeFormat.QR_CODE));
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Current = this;
            IsScanning = true;
        }

        protected override void OnDisappearing()
        {
            IsScanning = false;
            if (Current == this)
            {
                Current = null;
            }
            base.OnDisappearing();
        }
    }
}

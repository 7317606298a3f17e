// Stand-in for Acr.UserDialogs: dialogs shown through the current page, loading and toast kept for the host to show.
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black,
        Clear,
        Gradient,
        None
    }

    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        // Read by the host to show the loading indicator and the last toast.
        public bool IsLoading { get; private set; }
        public string LoadingTitle { get; private set; }
        public string LastToast { get; private set; }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            // Shows nothing, unlike the real library's progress dialog; the title and flag are
            // only stored for the host to read.
            LoadingTitle = title;
            IsLoading = true;
        }

        public void HideLoading()
        {
            IsLoading = false;
            LoadingTitle = null;
        }

        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            // No toast is shown and dismissTimer is ignored; disposing clears LastToast only if no
            // later toast replaced it.
            LastToast = title;
            return new Closer(() => { if (LastToast == title) LastToast = null; });
        }

        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            AlertAsync(message, title, okText);
            return new Closer(() => { });
        }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            return OnMainThread(page => page.DisplayAlert(title, message, okText ?? "OK").ContinueWith(t => true, TaskContinuationOptions.ExecuteSynchronously));
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            return OnMainThread(page => page.DisplayAlert(title, message, okText ?? "OK", cancelText ?? "Cancel"));
        }

        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            return OnMainThread(page => page.DisplayActionSheet(title, cancel, destructive, buttons));
        }

        // The dialog goes through the app's main page on the main thread, like the phone's dialogs.
        static Task<T> OnMainThread<T>(Func<Page, Task<T>> show)
        {
            var done = new TaskCompletionSource<T>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    done.SetResult(await show(Application.Current.MainPage));
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                }
            });
            return done.Task;
        }

        class Closer : IDisposable
        {
            readonly Action close;

            public Closer(Action close)
            {
                this.close = close;
            }

            public void Dispose()
            {
                close();
            }
        }
    }
}

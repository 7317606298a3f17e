// Stand-in for Prism's IPageDialogService: alerts shown through the DisplayAlert of the page on screen.
using System.Threading.Tasks;
using Prism.Common;
using Xamarin.Forms;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);
    }

    internal class PageDialogService : IPageDialogService
    {
        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
        {
            return PageUtilities.GetCurrentPage(Application.Current.MainPage).DisplayAlert(title, message, acceptButton, cancelButton);
        }
    }
}

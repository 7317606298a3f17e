/*
 * Backs the page shown when the device is offline. Its refresh command returns to the root page
 * once internet access is available. Otherwise it shows a toast asking the user to check the
 * connection.
 */
using System;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Xamarin.Essentials;

namespace ToolRegister.ViewModels
{
	public class NetworkConnectivityViewModel : ViewModelBase
	{
		private DelegateCommand _RefreshCommand;
		/// <summary>
		/// The command is built the first time it is read and reused after that.
		/// </summary>
		public DelegateCommand RefreshCommand => _RefreshCommand ?? (_RefreshCommand = new DelegateCommand(ExecuteRefreshCommand));

		public async void ExecuteRefreshCommand()
		{
			var access = Connectivity.NetworkAccess;
			// Only full internet access counts, so local or limited access keeps the user on this
			// page.
			if (access == NetworkAccess.Internet)
			{
				await PageNavigation.GoBackToRootAsync();
				return;
			}
			UserDialogs.Instance.Toast(Resources.AppResources.CheckInternetConnection);
		}

		public NetworkConnectivityViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService )
			: base(navigationService, pageDialogService, dialogService)
		{
			Title = ToolRegister.Resources.AppResources.NetworkConnectivity;
		}
	}
}

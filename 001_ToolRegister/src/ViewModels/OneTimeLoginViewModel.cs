/*
 * Runs the startup version check and the automatic sign-in. ProcessLogin sends the app name,
 * platform and current version to the server and reads back whether an update is available or
 * required. A required update only sets IsUpdate. An optional update asks the user, may open the
 * store page and then hands off to AutoLogin. If there is no update, it goes straight to
 * AutoLogin. AutoLogin signs in with the saved credentials, registers the device token and opens
 * the messages or home page. A server error or exception goes to MainPage instead.
 */
using System;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using ToolRegister.Helpers;
using ToolRegister.Model;
using ToolRegister.ServiceConfiguration;
using Xamarin.Essentials;
using Xamarin.Forms;
using AppNames = ToolRegister.Helpers.Common.AppNames;

namespace ToolRegister.ViewModels
{
	public class OneTimeLoginViewModel : ViewModelBase
	{
		private IPageDialogService _pageDialogService;
		private LoginService loginService;

		bool _IsUpdate;
		/// <summary>
		/// Set to true only when the server marks an update as required, and nothing in this class
		/// sets it back to false.
		/// </summary>
		public bool IsUpdate
		{
			get { return _IsUpdate; }
			set { SetProperty(ref _IsUpdate, value); }
		}
		public OneTimeLoginViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService)
	  : base(navigationService, pageDialogService, dialogService)
		{
			this._pageDialogService = pageDialogService;
			this.loginService = new LoginService();
		}

		#region Commands

		private DelegateCommand _UpdateCommand;
		public DelegateCommand UpdateCommand => _UpdateCommand ?? (_UpdateCommand = new DelegateCommand(ExceuteUpdateCommand));

		/// <summary>
		/// When Constants.ForUpdatedversion is set, opens the store page for the running platform
		/// and stops. Otherwise it alerts that this is a test build and navigates to MainPage.
		/// </summary>
		async void ExceuteUpdateCommand()
		{
			try
			{
				if (Constants.ForUpdatedversion)
				{
					if (Device.RuntimePlatform == "iOS")
						await Launcher.OpenAsync(new Uri("https://apps.apple.com/us/app/the-tool-register/id1488454841?ls=1"));
					else
						await Launcher.OpenAsync(new Uri("https://play.google.com/store/apps/details?id=com.dorneTor.ToolRegister"));
					return;
				}
				await UserDialogs.Instance.AlertAsync(Resources.AppResources.testapplication);
				await PageNavigation.NavigateAsync("MainPage");

			}
			catch (Exception)
			{
			}
		}


		#endregion

		#region IMPLEMENTATION
		public async void ProcessLogin()
		{
			try
			{
				var searchOption = new AccountModelReq()
				{
					AppName = AppNames.ToolRegister,
					Platform = Device.RuntimePlatform,
				};
				// Android sends the version from AppInfo.Version, while other platforms send the
				// build string, so the value the server compares differs by platform.
				if (Device.RuntimePlatform == "Android")
				{
					searchOption.CurrentVersion = AppInfo.Version.ToString();
				}
				else
				{
					searchOption.CurrentVersion = AppInfo.BuildString;
				}
				var result = await ApiCall.CheckLatestAppVersionAsync(searchOption);
				// A nonzero ErrorCode skips both the update check and auto-login and goes to
				// MainPage.
				if (result.ErrorCode == 0)
				{
					// IsEntryAvailable is read with .Value, so a null value throws and ends up in
					// the catch, which navigates to MainPage.
					Preferences.Set("IsEntryAvailable", result.Data.IsEntryAvailable.Value);
					if (result.Data.UpdateAvailable)
					{
						if (result.Data.UpdateRequired)
						{
							// For a required update there is no login and no navigation here, so
							// the user stays on this page with UpdateCommand as the way forward.
							IsUpdate = true;
						}
						else
						{
							if (await UserDialogs.Instance.ConfirmAsync(Resources.AppResources.wanttoupdate + " " + AppNames.ToolRegister.ToString() + " ? ", Resources.AppResources.Alert, Resources.AppResources.Yes, Resources.AppResources.No))
							{
								if (Constants.ForUpdatedversion)
								{
									if (Device.RuntimePlatform == "iOS")
										await Launcher.OpenAsync(new Uri("https://apps.apple.com/us/app/the-tool-register/id1488454841?ls=1"));
									else
										await Launcher.OpenAsync(new Uri("https://play.google.com/store/apps/details?id=com.dorneTor.ToolRegister"));
									// AutoLogin returns void and is not awaited, so it runs on its
									// own after the store page is opened.
									AutoLogin();
									return;
								}
								else
								{
									await UserDialogs.Instance.AlertAsync(Resources.AppResources.testapplication);
									AutoLogin();
									return;
								}
							}
							else
							{
								AutoLogin();
							}
						}
					}
					else
					{
						AutoLogin();
					}
				}
				else
				{
					await PageNavigation.NavigateAsync("MainPage");
				}
			}
			catch (Exception)
			{
				await PageNavigation.NavigateAsync("MainPage");
			}
		}

		public async void AutoLogin()
		{
			// Both saved credentials must be non-blank. Otherwise the absolute route resets the
			// navigation stack to the login page.
			if (!String.IsNullOrWhiteSpace(Settings.UserName) && !String.IsNullOrWhiteSpace(Settings.Password))
			{
				var searchOption = new AccountModelReq()
				{
					AppName = AppNames.ToolRegister,
					Username = Settings.UserName,
					Password = Settings.Password,
					Platform = Device.RuntimePlatform
				};
				var result = await loginService.UserLoginAsync(searchOption);
				if (result.ErrorCode == 0)
				{
					var logoutOption = new LogOutModel()
					{
						IsCommonPassword = result.Data.IsCommonPassword,
						DeviceToken = Settings.DeviceToken,
						DeviceOS = Device.RuntimePlatform,
						UserID = Settings.UserID,
						SerialNo = Preferences.Get("Androidserial", ""),
						IsOnProduction = false,
						AppName = AppNames.ToolRegister,
						AppVersion = Device.RuntimePlatform == "Android" ? AppInfo.VersionString : AppInfo.BuildString,
						PhoneModel = DeviceInfo.Model,
						PhoneName = DeviceInfo.Name,
						Manufacturer = DeviceInfo.Manufacturer,
						VersionString = DeviceInfo.VersionString,
						Idiom = DeviceInfo.Idiom.ToString()
					};
					var result1 = await ApiCall.SaveTokenToServer(logoutOption);
					// A failed token save only shows an alert, and the sign-in still goes on to
					// store TotalTools and navigate.
					if (result1.ErrorCode != 0)
					{
						UserDialogs.Instance.HideLoading();
						await UserDialogs.Instance.AlertAsync(ToolRegister.Resources.AppResources.Deviceisnotregister, ToolRegister.Resources.AppResources.Failed, ToolRegister.Resources.AppResources.OK);
					}
					else
					{
						Preferences.Set("TokenIDx", result1.Data);
					}

					Preferences.Set("TotalTools", result.Data.TotalTools);
					// A saved MailID routes to Messages instead of HomePage.
					if (!string.IsNullOrEmpty(Preferences.Get("MailID", "")))
					{
						await PageNavigation.NavigateAsync("/DashBoardPage/NavigationPage/Messages");
					}
					else
					{
						await PageNavigation.NavigateAsync("/DashBoardPage/NavigationPage/HomePage");
					}
				}
				else
				{
					// A rejected login also falls back to the reset login route.
					await PageNavigation.NavigateAsync("/NavigationPage/MainPage");
				}
			}
			else
			{
				await PageNavigation.NavigateAsync("/NavigationPage/MainPage");
			}
		}
		#endregion
	}
}

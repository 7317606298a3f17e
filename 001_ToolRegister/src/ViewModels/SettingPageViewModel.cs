/*
 * Backs a settings screen whose RotationAngle mirrors the stored "Rotation" preference. That
 * preference is read once, when the view model is created, with "0" as the fallback. ImageCommand
 * lets the user pick 0, 90, 180 or 270 from an action sheet, saves the choice to Preferences and
 * reloads RotationAngle from it. The other commands only navigate, either to pages or to a
 * language popup whose callback resets navigation to the home page. Every command swallows its own
 * exceptions.
 */
using System;
using Prism.Navigation;
using Xamarin.Essentials;
using Prism.Commands;
using Rg.Plugins.Popup.Services;
using ToolRegister.Popups;
using Acr.UserDialogs;

namespace ToolRegister.ViewModels
{
	public class SettingPageViewModel : ViewModelBase
	{
		string _RotationAngle = Preferences.Get("Rotation", "0");
		public SettingPageViewModel(INavigationService navigationService) : base(navigationService)
		{
		}

		#region ----------- Properties -----------

		public string RotationAngle
		{
			get { return _RotationAngle; }
			set { SetProperty(ref _RotationAngle, value, "RotationAngle"); }
		}

		#endregion --------- Properties ---------

		#region ----------- Commands -----------

		public DelegateCommand ImageCommand
		{
			get
			{
				return new DelegateCommand(async () =>
				{
					try
					{
						string action = await Acr.UserDialogs.UserDialogs.Instance.ActionSheetAsync(Resources.AppResources.RotatePicture, Resources.AppResources.Cancel, null, null, new string[] { "0", "90", "180", "270" });
						// Cancelling or dismissing the sheet yields the cancel text or null, and
						// the stored angle then stays unchanged.
						if (action != null && action != Resources.AppResources.Cancel)
						{
							Preferences.Set("Rotation", action);
							RotationAngle = Preferences.Get("Rotation", "");
						}
					}
					catch (Exception ex)
					{
					}
				});
			}
		}

		public DelegateCommand ActiveCommand
		{
			get
			{
				return new DelegateCommand(async () =>
				{
					try
					{

						await PageNavigation.NavigateAsync("ActiveDevice");
					}
					catch (Exception ex)
					{
					}
				});
			}
		}

		public DelegateCommand LanguageCommand
		{
			get
			{
				return new DelegateCommand(async () =>
				{
					try
					{

						await PopupNavigation.Instance.PushAsync(new ChangeLanguage(async () =>
						{
							// The leading slash makes this an absolute Prism navigation, which
							// replaces the whole page stack.
							await PageNavigation.NavigateAsync("/DashBoardPage/NavigationPage/HomePage");
						}));
					}
					catch (Exception ex)
					{

					}
				});
			}
		}

		public DelegateCommand HelpCommand
		{
			get
			{
				return new DelegateCommand(async () =>
				{
					try
					{

						await PageNavigation.NavigateAsync("HelpPage");
					}
					catch (Exception ex)
					{

					}
				});
			}
		}

		public DelegateCommand MyAccountCommand
		{
			get
			{
				return new DelegateCommand(async () =>
				{
					try
					{
						await PageNavigation.NavigateAsync("SubscriptionPage");
					}
					catch (Exception ex)
					{

					}
				});
			}
		}

		#endregion --------- Commands ---------


	}
}

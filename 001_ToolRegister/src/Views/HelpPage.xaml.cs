/*
 * Loads a role-specific web user guide matching the app theme, showing a loading indicator during
 * each navigation.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ToolRegister.Views
{
	public partial class HelpPage : ContentPage
	{
		public HelpPage()
		{
			InitializeComponent();
			// Only Dark sends IsInDarkMode=true; Light and Unspecified send false.
			if (Application.Current.RequestedTheme.ToString() == "Dark")
			{
                // v is the current time's minutes and seconds, e.g. 14:07:32 gives "0732".
                url.Source = ((ServiceConfiguration.Constants.ImageUrl) + "uwatch/Home/userguideapp?Roleid=" + Helpers.Settings.RoleID.ToString() + "&IsInDarkMode=true" + "&v=" +DateTime.Now.ToString("mmss")); 
            }
			else
			{
                url.Source = (ServiceConfiguration.Constants.ImageUrl + "uwatch/Home/userguideapp?Roleid=" + Helpers.Settings.RoleID.ToString() + "&IsInDarkMode=false" + "&v=" +DateTime.Now.ToString("mmss"));
            }
			// The Navigated handler below hides the loader this shows.
			url.Navigating += (s, e) => {
				Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
			};
			url.Navigated += (s, e) => {
				Acr.UserDialogs.UserDialogs.Instance.HideLoading();
			};
		}
	}
}

/*
 * The constructor builds the dashboard menu's state: the user's names from Settings, a version
 * line and eight fixed rows, each naming a page. NavigateCommand opens the page of
 * SelectedMenuItem, and HomeCommand opens the home page, each with an absolute path starting at
 * DashBoardPage. The constructor also stores itself in the static Current, so other code can reach
 * the latest instance, for example to call MessageCountfunc and refresh the unread count.
 */
using System;
using System.Collections.Generic;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using ToolRegister.Helpers;
using ToolRegister.Resources;
using Xamarin.Essentials;

namespace ToolRegister.ViewModels
{
    /// <summary>
    /// One row of the dashboard menu; PageName is the page opened in the detail area.
    /// </summary>
    public class DashBoardMenuItem
    {
        public string Icon { get; set; }
        public double Size { get; set; }
        public string Title { get; set; }
        public string PageName { get; set; }
    }

    /// <summary>
    /// View model of the dashboard menu: user name, unread message count and the menu rows.
    /// </summary>
    public class DashBoardPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Set by each constructor, so it holds the most recently built instance; nothing here
        /// clears it.
        /// </summary>
        public static DashBoardPageViewModel Current { get; private set; }

        public DashBoardPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService)
            : base(navigationService, pageDialogService, dialogService)
        {
            Current = this;
            FullName = Settings.FullName;
            UserName = Settings.UserName;
            // Example: a version string of 2.1.0 gives the TheToolRegister text followed by " V.
            // 2.1.0".
            AppVersion = AppResources.TheToolRegister + " V. " + AppInfo.VersionString;
            // Every row has Size 25, and Icon is left null on all of them.
            MenuItems = new List<DashBoardMenuItem>
            {
                new DashBoardMenuItem { Title = AppResources.Home, PageName = "HomePage", Size = 25 },
                new DashBoardMenuItem { Title = AppResources.Toolsandequipment, PageName = "ToolsAndEquipment", Size = 25 },
                new DashBoardMenuItem { Title = AppResources.DodgyGear, PageName = "DodgyGear", Size = 25 },
                new DashBoardMenuItem { Title = AppResources.Messages, PageName = "Messages", Size = 25 },
                new DashBoardMenuItem { Title = AppResources.AccountAndSettings, PageName = "SettingPage", Size = 25 },
                new DashBoardMenuItem { Title = AppResources.SendFeedback, PageName = "FeedbackPage", Size = 25 },
                new DashBoardMenuItem { Title = AppResources.Referral, PageName = "ReferralPage", Size = 25 },
                new DashBoardMenuItem { Title = AppResources.Howtouse, PageName = "VideoPage", Size = 25 },
            };
        }

        private string _MessageCountNew;
        public string MessageCountNew
        {
            get { return _MessageCountNew; }
            set { SetProperty(ref _MessageCountNew, value); }
        }

        private string _FullName;
        public string FullName
        {
            get { return _FullName; }
            set { SetProperty(ref _FullName, value); }
        }

        private string _UserName;
        public string UserName
        {
            get { return _UserName; }
            set { SetProperty(ref _UserName, value); }
        }

        private string _AppVersion;
        public string AppVersion
        {
            get { return _AppVersion; }
            set { SetProperty(ref _AppVersion, value); }
        }

        public List<DashBoardMenuItem> MenuItems { get; }

        private DashBoardMenuItem _SelectedMenuItem;
        public DashBoardMenuItem SelectedMenuItem
        {
            get { return _SelectedMenuItem; }
            set { SetProperty(ref _SelectedMenuItem, value); }
        }

        /// <summary>
        /// Each read of the property builds a new DelegateCommand, so a binding gets a fresh
        /// instance every time it asks.
        /// </summary>
        public DelegateCommand HomeCommand => new DelegateCommand(async () =>
        {
            // The leading slash makes Prism navigate absolutely, replacing the whole stack instead
            // of pushing onto it.
            await PageNavigation.NavigateAsync("/DashBoardPage/NavigationPage/HomePage");
        });

        /// <summary>
        /// Raised by the menu's ItemTapped with no parameter; the tapped row is SelectedMenuItem.
        /// </summary>
        public DelegateCommand NavigateCommand => new DelegateCommand(async () =>
        {
            // With no row chosen yet, the command navigates nowhere.
            if (SelectedMenuItem == null)
                return;
            // Dodgy Gear loads its list only when opened with a parameter, as the home page's button does.
            var parameters = new NavigationParameters();
            if (SelectedMenuItem.PageName == "DodgyGear")
                parameters.Add("number", 1);
            // For example, the Messages row gives "/DashBoardPage/NavigationPage/Messages" with
            // empty parameters.
            await PageNavigation.NavigateAsync("/DashBoardPage/NavigationPage/" + SelectedMenuItem.PageName, parameters);
        });

        /// <summary>
        /// Refreshes the unread message count shown beside the menu rows.
        /// </summary>
        public async void MessageCountfunc()
        {
            // Callers cannot await an async void method, so the count arrives later and any
            // exception has to be caught here.
            try
            {
                var result = await ApiCall.GetUnreadMessageCount(Settings.UserID);
                // Only error code 0 updates the count; any other code leaves the old count
                // showing.
                if (result.ErrorCode == 0)
                {
                    MessageCountNew = result.Data;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

/*
 * Lists lost or stolen items fetched from ApiCall and lets the user page through them, search them
 * by typed text or by a scanned QR code, and open one in LostDetailsPage. OnNavigatedTo loads the
 * first page and hands it to Data, which stores one collection as both ImageList, the bound list,
 * and RealList, the list put back when a search is cancelled. LoadMore appends further pages to
 * ImageList, while both search paths replace ImageList with the server's result. The scan field is
 * set by the scanner path, and once it is set Data stops overwriting the list.
 */
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using ToolRegister.Helpers;
using ToolRegister.Model;
using ToolRegister.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace ToolRegister.ViewModels
{
    public class DodgyGearViewModel : ViewModelBase
    {
        string searchTerm;
        bool titleFlex;
        bool searchStack;
        string searchText;
        ObservableCollection<LostStolenItemModel> _ImageList;

        /// <summary>
        /// Status text that each load sets: Pleasewait when the reply holds at least one item,
        /// Noresults when it holds none.
        /// </summary>
        private string _AwaitResult = AppResources.Pleasewait;
        public string AwaitResult
        {
            get { return _AwaitResult; }
            set { SetProperty(ref _AwaitResult, value); }
        }
        IPageDialogService _pageDialogService;
        public string SearchTerm
        {
            get { return searchTerm; }
            set { SetProperty(ref searchTerm, value); }
        }

        public bool TitleFlex
        {
            get { return titleFlex; }
            set { SetProperty(ref titleFlex, value); }
        }
        public bool SearchStack
        {
            get { return searchStack; }
            set { SetProperty(ref searchStack, value); }
        }
        public string SearchText
        {
            get { return searchText; }
            set { SetProperty(ref searchText, value); }
        }

        public DodgyGearViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService)
               : base(navigationService, pageDialogService, dialogService)
        {
            this.Title = AppResources.DodgyGear;
            this._pageDialogService = pageDialogService;
            ImageList = new ObservableCollection<LostStolenItemModel>();
            TitleFlex = true;
            this.SearchText = AppResources.Search;
        }


        public ObservableCollection<LostStolenItemModel> ImageList
        {
            get => _ImageList;
            set
            {
                SetProperty(ref _ImageList, value);
            }
        }
        /// <summary>
        /// Each get builds a new command; the tapped object is passed to LostDetailsPage under the
        /// key Lostmodel, and anything that is not a LostStolenItemModel arrives there as null.
        /// </summary>
        public DelegateCommand<object> ImageCommand
        {
            get
            {
                return new DelegateCommand<object>(
                    async obj =>
                    {
                        var vpm = obj as LostStolenItemModel;
                        var navigationParams = new NavigationParameters { { "Lostmodel", vpm } };
                        await PageNavigation.NavigateAsync($"LostDetailsPage", navigationParams);
                    });
            }
        }
        /// <summary>
        /// SearchText doubles as the mode flag: while it equals the Search resource, the command
        /// opens the search bar and relabels itself Cancel; otherwise it closes the bar, relabels
        /// itself Search and puts RealList back, which drops any search results from ImageList.
        /// </summary>
        public DelegateCommand SearchCommand
        {
            get
            {
                return new DelegateCommand(
                    () =>
                    {
                        if (SearchText == AppResources.Search)
                        {
                            IsSearch = true;
                            SearchStack = true;
                            SearchText = AppResources.Cancel;

                        }
                        else
                        {
                            IsSearch = false;
                            SearchStack = false;
                            SearchText = AppResources.Search;
                            ImageList = RealList;
                        }
                    });
            }
        }
        public DelegateCommand<string> SearchBarCommand
        {
            get
            {
                return new DelegateCommand<string>(term =>
                {
                    term = SearchTerm;
                });
            }
        }
        /// <summary>
        /// Runs a text search with the trimmed SearchTerm, page 0 and false as the last argument,
        /// where the scan path passes true. A successful reply replaces ImageList rather than
        /// appending to it, so RealList still holds the unfiltered list for SearchCommand to
        /// restore; a failed reply shows the server's ErrorMessage.
        /// </summary>
        public DelegateCommand SearchCommandApiCall
        {
            get
            {
                return new DelegateCommand(async () =>
                {
                    try
                    {
                        IsSearch = true;
                        // If SearchTerm is still null, Trim throws and the catch ends the command
                        // with nothing changed.
                        var searchImageResult = await ApiCall.GetSearchResult(SearchTerm.Trim(), 0, false);
                        if (searchImageResult.ErrorCode == 0)
                        {
                            if (searchImageResult.Data.Count > 0)
                            {
                                AwaitResult = AppResources.Pleasewait;
                            }
                            else
                            {
                                AwaitResult = AppResources.Noresults;

                            }
                            ImageList = searchImageResult.Data;
                        }
                        else
                        {
                            UserDialogs.Instance.Alert(searchImageResult.ErrorMessage, AppResources.Alert, AppResources.OK);
                        }
                    }
                    catch (Exception exp)
                    {
                    }
                });
            }
        }
        /// <summary>
        /// Starts at 0 and is set to 1 by ScannerCommand; Data accepts a list only while it is 0,
        /// and nothing in this class sets it back.
        /// </summary>
        public int scan { get; set; }
        public bool IsSearch { get;set; }

        /// <summary>
        /// Camera permission is checked, and requested if needed, before the scanner page is built;
        /// without a Granted status the command hides any loading dialog and returns.
        /// </summary>
        public DelegateCommand ScannerCommand => new DelegateCommand(async () =>
        {
            try
            {
                IsSearch = true;
                scan = 1;
                if (await CommanHelper.CheckAndRequestPermissionAsync(new Permissions.Camera()) != PermissionStatus.Granted)
                {
                    UserDialogs.Instance.HideLoading();
                    return;
                }
                var scannerPage = new ZXingScannerPage { Title = AppResources.ScanQRCode };
                // Scanning is turned off first so one code yields one search; the rest runs on the
                // main thread because it pops the modal page and updates bound properties.
                scannerPage.OnScanResult += (result) => {
                    scannerPage.IsScanning = false;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Prism.PrismApplicationBase.Current.MainPage.Navigation.PopModalAsync();
                        SearchTerm = result.Text;
                        // The await returns to the UI thread, where the results are bound.
                        var searchImageResult = await ApiCall.GetSearchResult(SearchTerm, 0, true);
                        if (searchImageResult.ErrorCode == 0)
                        {
                            // Same status rule as the text search: any item gives Pleasewait, an
                            // empty list gives Noresults.
                            AwaitResult = searchImageResult.Data.Count > 0 ? AppResources.Pleasewait : AppResources.Noresults;
                            ImageList = searchImageResult.Data;
                        }
                        else
                        {
                            UserDialogs.Instance.Alert(searchImageResult.ErrorMessage, AppResources.Alert, AppResources.OK);
                        }
                    });
                };
                // Cancel closes the scanner without searching; it stops scanning and pops the
                // modal page pushed below.
                var Cancel = new ToolbarItem { Text = AppResources.Cancel };
                Cancel.Clicked += (s, e) => {
                    scannerPage.IsScanning = false;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Prism.PrismApplicationBase.Current.MainPage.Navigation.PopModalAsync();
                    });
                };
                // The scanner page is wrapped in a NavigationPage so the Cancel toolbar item has a
                // bar to appear in. It is pushed modally on the application's MainPage rather than
                // through PageNavigation, so both handlers pop it from that same modal stack.
                var scanpage = new NavigationPage(scannerPage);
                ((Page)scanpage).ToolbarItems.Add(Cancel);
                await Prism.PrismApplicationBase.Current.MainPage.Navigation.PushModalAsync((Page)scanpage);

            }
            catch (Exception exp)
            {

            }

        });
        /// <summary>
        /// Copies the stream from its current position to the end into memory and returns the
        /// bytes; the caller keeps ownership of input and must dispose it.
        /// </summary>
        public static byte[] ReadFully(System.IO.Stream input)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }
        /// <summary>
        /// Reset to 0 by OnNavigatedTo and pre-incremented by LoadMore, so it holds the number of
        /// the last page requested.
        /// </summary>
        public int PageIndex { get; set; }
        /// <summary>
        /// Increments PageIndex before requesting, so the first call after navigation asks for page
        /// 1 at 100 records per page.
        /// </summary>
        public async void LoadMore()
        {
            try
            {
                UserDialogs.Instance.ShowLoading(null, null);
                await System.Threading.Tasks.Task.Delay(100);
                var js = new LostStolenItemModel { PostCode = "", Keyword = "", PageIndex = ++PageIndex, RecordPerPage = 100 };
                // ConfigureAwait(false) lets the rest run off the UI thread, so the new items are
                // added to the bound collection through BeginInvokeOnMainThread.
                var Lostresult = await ApiCall.GetLostListApi(js).ConfigureAwait(false);
                if (Lostresult.ErrorCode == 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                        {
                            foreach (var login in Lostresult.Data)
                            {
                                // After Data, ImageList and RealList are the same collection, so
                                // items added here are also kept when a search is cancelled.
                                ImageList.Add(login);
                                
                            }
                        });
                }
                else
                {
                    UserDialogs.Instance.Alert(Lostresult.ErrorMessage, AppResources.Alert, AppResources.OK);
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception exp)
            {
                UserDialogs.Instance.HideLoading();
            }
        }
        public ObservableCollection<LostStolenItemModel> RealList;
        /// <summary>
        /// Takes a loaded list only when it is not null and no scan has been started; it stores one
        /// collection under both ImageList and RealList and resets the search bar to closed with
        /// the Search label. IsSearch is left as it was.
        /// </summary>
        public void Data(ObservableCollection<LostStolenItemModel> lostList)
        {
            try
            {
                if (lostList != null)
                {
                    if (scan == 0)
                    {
                        ImageList = lostList;
                        RealList = lostList;
                        SearchStack = false;
                        SearchText = AppResources.Search;
                    }
                }
            }
            catch (Exception exp)
            {

            }

        }
        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);
        }
        /// <summary>
        /// PageIndex restarts at 0 on every arrival, but the list is fetched only when navigation
        /// parameters are present, so arriving with none keeps the current list.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            PageIndex = 0;
            if (parameters.Count != 0)
            {
                try
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        UserDialogs.Instance.ShowLoading(null, null);
                        // Page 0 with 100 records; LoadMore requests 100 per page starting from
                        // page 1.
                        var model = new LostStolenItemModel { PostCode = "", Keyword = "", PageIndex = PageIndex, RecordPerPage = 100 };
                        var Lostresult = await ApiCall.GetLostListApi(model);
                        if (Lostresult.ErrorCode == 0)
                        {
                            if (Lostresult.Data.Count > 0)
                            {
                                AwaitResult = AppResources.Pleasewait;
                            }
                            else
                            {
                                AwaitResult = AppResources.Noresults;

                            }
                            // Once scan is 1, Data's own check skips this list, so a list fetched
                            // here after a scan does not replace the scan results.
                            Data(Lostresult.Data);
                        }
                        else
                        {
                            UserDialogs.Instance.Alert(Lostresult.ErrorMessage, AppResources.Alert, AppResources.OK);
                        }
                        UserDialogs.Instance.HideLoading();
                    });
                }
                catch (Exception exp)
                {
                }
            }
        }
    }
}

// Stand-in for Prism's PageNavigationService: navigation by URI with lifecycle calls on pages and their view models.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Xamarin.Forms;

namespace Prism.Navigation
{
    /// <summary>
    /// "/A/B" replaces Application.MainPage; a "NavigationPage" segment holds the pages named after
    /// it; a flyout page (MasterDetailPage) gets the rest of the URI as its Detail; a name without
    /// the leading slash is pushed on the NavigationPage of the page this service is bound to, or
    /// modally when that page has none.
    /// </summary>
    public class PageNavigationService : INavigationService
    {
        private static readonly ConditionalWeakTable<NavigationPage, object> _watchedNavigationPages = new ConditionalWeakTable<NavigationPage, object>();

        private static int _serviceNavigations;

        private readonly IContainerProvider _container;

        public PageNavigationService(IContainerProvider container)
        {
            _container = container;
        }

        /// <summary>
        /// The page or view this service belongs to; null for the application's own service,
        /// which works on the page on screen.
        /// </summary>
        internal BindableObject View { get; set; }

        /// <summary>
        /// True while this service pushes, pops or replaces pages, so that pops made by the
        /// device's back button can be told apart.
        /// </summary>
        internal static bool IsServiceNavigating => _serviceNavigations > 0;

        private static Application Application => Application.Current;

        private Page BoundPage
        {
            get
            {
                Element element = View as Element;
                while (element != null && !(element is Page))
                    element = element.Parent;
                return element as Page ?? PageUtilities.GetCurrentPage(Application.MainPage);
            }
        }

        public Task<INavigationResult> NavigateAsync(string name)
        {
            return NavigateAsync(name, null);
        }

        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters)
        {
            try
            {
                parameters = parameters ?? new NavigationParameters();
                // Each segment is used as a bare page name. Prism also reads query parameters from
                // a segment, such as "A?id=1". Here that segment is looked up whole, so
                // PageNavigationRegistry.GetPageType throws for it.
                var segments = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                if (name.StartsWith("/"))
                    await NavigateAbsoluteAsync(segments, parameters);
                else
                    await NavigateRelativeAsync(segments, parameters);
                return new NavigationResult { Success = true };
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"Navigation to '{name}' failed: {ex}");
                return new NavigationResult { Exception = ex };
            }
        }

        public Task<INavigationResult> GoBackAsync()
        {
            return GoBackAsync(null);
        }

        public async Task<INavigationResult> GoBackAsync(INavigationParameters parameters)
        {
            try
            {
                // The parameters are passed on as given. Prism also adds its own entry, the
                // navigation mode, which callers read with GetNavigationMode; no such entry is
                // added here.
                parameters = parameters ?? new NavigationParameters();
                var navigationPage = FindNavigationPage(BoundPage);
                // No IConfirmNavigation check comes before the pop. In Prism, the page or its view
                // model can cancel going back through that check.
                if (navigationPage != null && navigationPage.StackDepth > 1)
                    OnWentBack(await RunAsync(() => navigationPage.PopAsync(false)), navigationPage.CurrentPage, parameters);
                else if (Application.MainPage.Navigation.ModalStack.Count > 0)
                    OnWentBack(await RunAsync(() => Application.MainPage.Navigation.PopModalAsync(false)), PageUtilities.GetCurrentPage(Application.MainPage), parameters);
                else
                    return new NavigationResult();
                return new NavigationResult { Success = true };
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"Going back failed: {ex}");
                return new NavigationResult { Exception = ex };
            }
        }

        public async Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null)
        {
            try
            {
                parameters = parameters ?? new NavigationParameters();
                var navigationPage = FindNavigationPage(BoundPage);
                if (navigationPage == null || navigationPage.StackDepth < 2)
                    return new NavigationResult();
                var removedPages = navigationPage.Navigation.NavigationStack.Skip(1).Reverse().ToList();
                PageUtilities.OnNavigatedFrom(PageUtilities.ActivePath(navigationPage.CurrentPage).Reverse(), parameters);
                await RunAsync(async () => { await navigationPage.PopToRootAsync(false); return navigationPage.RootPage; });
                PageUtilities.OnNavigatedTo(PageUtilities.ActivePath(navigationPage.RootPage).Reverse(), parameters);
                foreach (var page in removedPages)
                    PageUtilities.DestroyPage(page);
                return new NavigationResult { Success = true };
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"Going back to the root page failed: {ex}");
                return new NavigationResult { Exception = ex };
            }
        }

        private async Task NavigateAbsoluteAsync(List<string> segments, INavigationParameters parameters)
        {
            var createdPages = new List<Page>();
            var root = await CreateChainAsync(segments, 0, createdPages);
            var oldMainPage = Application.MainPage;
            PageUtilities.OnInitialized(createdPages.SelectMany(PageUtilities.AllPages), parameters);
            await RunAsync(() => { Application.MainPage = root; return Task.FromResult(root); });
            if (oldMainPage != null)
                PageUtilities.OnNavigatedFrom(PageUtilities.ActivePath(oldMainPage).Reverse(), parameters);
            OnNavigatedTo(createdPages, parameters);
            if (oldMainPage != null)
                PageUtilities.DestroyPage(oldMainPage);
        }

        private async Task NavigateRelativeAsync(List<string> segments, INavigationParameters parameters)
        {
            var navigationPage = FindNavigationPage(BoundPage);
            var leftPage = navigationPage != null ? PageUtilities.GetCurrentPage(navigationPage) : BoundPage;
            var createdPages = new List<Page>();
            foreach (var segment in segments)
                createdPages.Add(CreatePage(segment));
            PageUtilities.OnInitialized(createdPages.SelectMany(PageUtilities.AllPages), parameters);
            foreach (var page in createdPages)
            {
                // Pages are pushed with animation off, and this service has no animated or
                // useModalNavigation argument. Prism has both, and its navigation is animated by
                // default.
                if (navigationPage != null)
                    await RunAsync(async () => { await navigationPage.PushAsync(page, false); return page; });
                else
                    await RunAsync(async () => { await Application.MainPage.Navigation.PushModalAsync(page, false); return page; });
            }
            if (leftPage != null)
                PageUtilities.OnNavigatedFrom(new[] { leftPage }, parameters);
            OnNavigatedTo(createdPages, parameters);
        }

        /// <summary>
        /// Creates the page of segments[index] and puts the pages named after it inside it.
        /// </summary>
        private async Task<Page> CreateChainAsync(List<string> segments, int index, List<Page> createdPages)
        {
            var page = CreatePage(segments[index]);
            createdPages.Add(page);
            if (index + 1 < segments.Count)
            {
                if (page is NavigationPage navigationPage)
                {
                    for (int i = index + 1; i < segments.Count; i++)
                    {
                        var child = CreatePage(segments[i]);
                        createdPages.Add(child);
                        await navigationPage.PushAsync(child, false);
                    }
                }
                else if (page is FlyoutPage flyoutPage)
                {
                    flyoutPage.Detail = await CreateChainAsync(segments, index + 1, createdPages);
                }
                else
                {
                    throw new NotSupportedException($"'{segments[index]}' cannot hold the page '{segments[index + 1]}'.");
                }
            }
            return page;
        }

        /// <summary>
        /// Resolves the registered page through the container and gives it, and each page it holds,
        /// its registered view model unless the page has set AutowireViewModel itself.
        /// </summary>
        private Page CreatePage(string name)
        {
            var page = (Page)_container.Resolve(PageNavigationRegistry.GetPageType(name));
            foreach (var inner in PageUtilities.AllPages(page).ToList())
            {
                if (ViewModelLocator.GetAutowireViewModel(inner) == null)
                    ViewModelLocator.SetAutowireViewModel(inner, true);
                if (inner is NavigationPage navigationPage)
                    WatchSystemGoBack(navigationPage);
            }
            return page;
        }

        private static void OnNavigatedTo(List<Page> createdPages, INavigationParameters parameters)
        {
            var pages = new List<Page>();
            for (int i = createdPages.Count - 1; i >= 0; i--)
                pages.AddRange(PageUtilities.ActivePath(createdPages[i]).Reverse());
            PageUtilities.OnNavigatedTo(pages, parameters);
        }

        /// <summary>
        /// The NavigationPage that holds the page, or the Detail of the flyout page that holds it.
        /// </summary>
        private static NavigationPage FindNavigationPage(Page page)
        {
            for (Element element = page; element is Page; element = element.Parent)
            {
                if (element is NavigationPage navigationPage)
                    return navigationPage;
                if (element is FlyoutPage flyoutPage && flyoutPage.Detail is NavigationPage detail)
                    return detail;
            }
            return null;
        }

        private static async Task<Page> RunAsync(Func<Task<Page>> navigation)
        {
            _serviceNavigations++;
            try
            {
                return await navigation();
            }
            finally
            {
                _serviceNavigations--;
            }
        }

        private static void OnWentBack(Page poppedPage, Page shownPage, INavigationParameters parameters)
        {
            PageUtilities.OnNavigatedFrom(PageUtilities.ActivePath(poppedPage).Reverse(), parameters);
            PageUtilities.OnNavigatedTo(PageUtilities.ActivePath(shownPage).Reverse(), parameters);
            PageUtilities.DestroyPage(poppedPage);
        }

        /// <summary>
        /// A page taken off by the device's back button, or by the app's own PopAsync/PopModalAsync,
        /// gets the same calls as one popped by GoBackAsync.
        /// </summary>
        internal static void OnSystemGoBack(Page poppedPage, Page shownPage)
        {
            if (IsServiceNavigating || poppedPage is DialogService.DialogPage)
                return;
            OnWentBack(poppedPage, shownPage, new NavigationParameters());
        }

        private static void WatchSystemGoBack(NavigationPage navigationPage)
        {
            if (_watchedNavigationPages.TryGetValue(navigationPage, out _))
                return;
            _watchedNavigationPages.Add(navigationPage, null);
            navigationPage.Popped += (sender, e) => OnSystemGoBack(e.Page, navigationPage.CurrentPage);
        }
    }
}

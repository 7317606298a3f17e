// Stand-in for Prism's navigation extensions that take parameters as (key, value) pairs.
using System.Threading.Tasks;

namespace Prism.Navigation
{
    public static class INavigationServiceExtensions
    {
        public static Task<INavigationResult> NavigateAsync(this INavigationService navigationService, string name, params (string Key, object Value)[] parameters)
        {
            return navigationService.NavigateAsync(name, ToParameters(parameters));
        }

        public static Task<INavigationResult> GoBackAsync(this INavigationService navigationService, params (string Key, object Value)[] parameters)
        {
            return navigationService.GoBackAsync(ToParameters(parameters));
        }

        private static INavigationParameters ToParameters((string Key, object Value)[] parameters)
        {
            var navigationParameters = new NavigationParameters();
            foreach (var (key, value) in parameters)
                navigationParameters.Add(key, value);
            return navigationParameters;
        }
    }
}

// Stand-in for Rg.Plugins.Popup's PopupNavigation: the stack of open popups, the top one shown over the page.
// A popup closes on the main thread's next turn (where the library runs its closing animation) and stays on the
// stack until then; removing a popup that is already closing returns that same close.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();
    }

    class PopupNavigationImpl : IPopupNavigation
    {
        readonly List<PopupPage> _stack = new List<PopupPage>();
        readonly Dictionary<PopupPage, Task> _closing = new Dictionary<PopupPage, Task>();

        public IReadOnlyList<PopupPage> PopupStack => _stack;

        /// <summary>
        /// The animate argument is ignored here, whereas the library uses it to decide whether the
        /// popup's appearing animation runs.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (_stack.Contains(page))
                return Task.FromException(new InvalidOperationException("The page has already been pushed"));
            page.Parent = Application.Current;
            page.IsPlatformEnabled = true;
            _stack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (_stack.Count == 0)
                return Task.FromException(new IndexOutOfRangeException("No Page in PopupStack"));
            return RemovePageAsync(_stack[_stack.Count - 1], animate);
        }

        public Task PopAllAsync(bool animate = true)
        {
            if (_stack.Count == 0)
                return Task.FromException(new IndexOutOfRangeException("No Page in PopupStack"));
            return Task.WhenAll(_stack.AsEnumerable().Reverse().Select(page => RemovePageAsync(page, animate)));
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (!_stack.Contains(page))
                return Task.FromException(new InvalidOperationException("The page has not been pushed yet or has been removed already"));
            if (_closing.TryGetValue(page, out var closing))
                return closing;
            var closed = new TaskCompletionSource<bool>();
            _closing[page] = closed.Task;
            Device.BeginInvokeOnMainThread(() =>
            {
                _stack.Remove(page);
                _closing.Remove(page);
                page.SendDisappearing();
                page.Parent = null;
                closed.SetResult(true);
            });
            return closed.Task;
        }
    }
}

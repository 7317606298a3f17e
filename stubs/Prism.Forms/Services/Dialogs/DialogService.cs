// Stand-in for Prism's DialogService: a registered dialog view shown modally in a page of its own until its view model asks to close.
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Ioc;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Services.Dialogs
{
    internal class DialogService : IDialogService
    {
        private static readonly Dictionary<string, Type> _dialogs = new Dictionary<string, Type>();

        private readonly IContainerProvider _container;

        public DialogService(IContainerProvider container)
        {
            _container = container;
        }

        internal static void Register(string name, Type viewType)
        {
            _dialogs[name] = viewType;
        }

        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            var view = (View)_container.Resolve(_dialogs[name]);
            if (ViewModelLocator.GetAutowireViewModel(view) == null)
                ViewModelLocator.SetAutowireViewModel(view, true);
            var dialogAware = view.BindingContext as IDialogAware;
            var page = new DialogPage { Content = view };
            var application = Application.Current;
            IDialogParameters result = null;
            bool closed = false;

            void OnRequestClose(IDialogParameters closeParameters)
            {
                if (!dialogAware.CanCloseDialog())
                    return;
                result = closeParameters;
                if (application.MainPage.Navigation.ModalStack.LastOrDefault() == page)
                    application.MainPage.Navigation.PopModalAsync(false);
            }

            // The page goes when the view model asks or when the user goes back; either way the
            // dialog closes once and the caller hears of it.
            void OnModalPopped(object sender, ModalPoppedEventArgs e)
            {
                if (e.Modal != page || closed)
                    return;
                closed = true;
                application.ModalPopped -= OnModalPopped;
                if (dialogAware != null)
                {
                    dialogAware.RequestClose -= OnRequestClose;
                    dialogAware.OnDialogClosed();
                }
                callback?.Invoke(new DialogResult { Parameters = result ?? new DialogParameters() });
            }

            if (dialogAware != null)
                dialogAware.RequestClose += OnRequestClose;
            application.ModalPopped += OnModalPopped;
            application.MainPage.Navigation.PushModalAsync(page, false);
            dialogAware?.OnDialogOpened(parameters ?? new DialogParameters());
        }

        /// <summary>
        /// The page a dialog view is shown in; the view is as wide as DialogLayout.RelativeWidthRequest asks.
        /// </summary>
        internal class DialogPage : ContentPage
        {
            protected override void OnSizeAllocated(double width, double height)
            {
                base.OnSizeAllocated(width, height);
                var relativeWidth = DialogLayout.GetRelativeWidthRequest(Content);
                if (relativeWidth.HasValue && width > 0)
                    Content.WidthRequest = width * relativeWidth.Value;
            }
        }
    }
}

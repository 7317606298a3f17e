/*
 * Drives a one-button message dialog opened through Prism's dialog service. OnDialogOpened reads
 * the text stored under the key held in AppResources.Alert, puts it in Message and raises
 * Alertpop. CloseCommand raises RequestClose with empty parameters, so the caller gets no answer
 * back.
 */
using System;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace ToolRegister.ViewModels
{
    /// <summary>
    /// View model of DialogViewPage: shows the message passed under the key AppResources.Alert
    /// and closes on OK.
    /// </summary>
    public class DialogPageViewModel : BindableBase, IDialogAware
    {
        private bool _Alertpop;
        public bool Alertpop
        {
            get { return _Alertpop; }
            set { SetProperty(ref _Alertpop, value); }
        }

        private string _Message;
        public string Message
        {
            get { return _Message; }
            set { SetProperty(ref _Message, value); }
        }

        public DelegateCommand CloseCommand => new DelegateCommand(() => RequestClose?.Invoke(new DialogParameters()));

        public event Action<IDialogParameters> RequestClose;

        public bool CanCloseDialog() => true;

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            // The key is a resource string, so the caller must store the text under the same
            // AppResources.Alert value; a non-string value gives null.
            Message = parameters[Resources.AppResources.Alert] as string;
            Alertpop = true;
        }
    }
}

/*
 * Backs a yes/no delete confirmation opened through Prism's dialog service. OnDialogOpened copies
 * the "Message" parameter into the bound Message. The Yes and No commands raise RequestClose, and
 * the parameters they pass tell the caller which button closed the dialog.
 */
using System;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace ToolRegister.ViewModels
{
    /// <summary>
    /// View model of DeleteDialogPage: Yes closes with "accepted", No with "Rejected".
    /// </summary>
    public class DeleteDialogViewModel : BindableBase, IDialogAware
    {
        private string _Message;
        public string Message
        {
            get { return _Message; }
            set { SetProperty(ref _Message, value); }
        }

        /// <summary>
        /// The caller tells the answers apart by key: Yes sets "accepted" to true and No sets
        /// "Rejected" to true.
        /// </summary>
        public DelegateCommand YesCommand => new DelegateCommand(() => RequestClose?.Invoke(new DialogParameters { { "accepted", true } }));

        public DelegateCommand NoCommand => new DelegateCommand(() => RequestClose?.Invoke(new DialogParameters { { "Rejected", true } }));

        public event Action<IDialogParameters> RequestClose;

        public bool CanCloseDialog() => true;

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            Message = parameters["Message"] as string;
        }
    }
}

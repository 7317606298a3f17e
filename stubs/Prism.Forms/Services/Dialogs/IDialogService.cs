// Stand-in for Prism's dialog contracts: the service, the dialog view model's part, parameters and result.
using System;
using Prism.Common;
using Prism.Navigation;

namespace Prism.Services.Dialogs
{
    public interface IDialogService
    {
        /// <summary>
        /// Shows the view registered under the name with its view model; the callback runs once the dialog has closed.
        /// </summary>
        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);
    }

    /// <summary>
    /// Implemented by a dialog's view model: it is told when the dialog opens and closes, and
    /// raises RequestClose with the parameters that go back to the caller.
    /// </summary>
    public interface IDialogAware
    {
        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);

        event Action<IDialogParameters> RequestClose;
    }

    public interface IDialogParameters : IParameters
    {
    }

    public class DialogParameters : ParametersBase, IDialogParameters
    {
    }

    public interface IDialogResult
    {
        IDialogParameters Parameters { get; }
    }

    internal class DialogResult : IDialogResult
    {
        public IDialogParameters Parameters { get; set; }
    }
}

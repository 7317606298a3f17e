// Stand-in for Prism's DelegateCommand and DelegateCommand<T>: ICommands that run a delegate.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _executeMethod;

        public DelegateCommand(Action executeMethod)
        {
            _executeMethod = executeMethod;
        }

        /// <summary>
        /// The command can always run, so this never fires.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public void Execute()
        {
            _executeMethod();
        }

        bool ICommand.CanExecute(object parameter)
        {
            return true;
        }

        void ICommand.Execute(object parameter)
        {
            Execute();
        }
    }

    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _executeMethod;

        public DelegateCommand(Action<T> executeMethod)
        {
            _executeMethod = executeMethod;
        }

        /// <summary>
        /// The command can always run, so this never fires.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        bool ICommand.CanExecute(object parameter)
        {
            return true;
        }

        void ICommand.Execute(object parameter)
        {
            _executeMethod((T)parameter);
        }
    }
}

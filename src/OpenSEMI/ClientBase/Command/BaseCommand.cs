/*
 * Wraps an Action<T> as a WPF ICommand that is always enabled and passes the command parameter to
 * the action after casting it to T.
 */
using System;
using System.Windows.Input;

namespace OpenSEMI.ClientBase.Command
{
    /// <summary>
    /// Runs an action with the command parameter.
    /// </summary>
    public class BaseCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public BaseCommand(Action<T> execute)
        {
            _execute = execute;
        }

        /// <summary>
        /// CanExecute never changes, so subscriptions are ignored and the event is never raised.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // A parameter of another type throws InvalidCastException here.
            _execute((T)parameter);
        }
    }
}

/*
 * Adapts delegates to WPF's ICommand. Execute runs the action and CanExecute runs the optional
 * predicate. Change notification is handed to CommandManager, which requeries commands on its own
 * triggers.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace MagicMove.MVVM
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute) : this(execute, null) { }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // Only the action is required; with a null predicate the command is always enabled.
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            _execute = execute;
            _canExecute = canExecute;
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Runs the action without checking CanExecute first.
        /// </summary>
        public void Execute(object parameter) => _execute(parameter);
    }
}

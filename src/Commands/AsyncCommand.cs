using FenroTor.UI.Commands.Threading;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace FenroTor.UI.Commands
{
    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    public class AsyncCommand : IAsyncCommand
    {
        /// <summary>
        /// Set for the length of one execution so CanExecute returns false and a second click
        /// cannot start the command again.
        /// </summary>
        private bool _isExecuting;
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;
        private readonly IErrorHandler _errorHandler;
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Creates a new command.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        /// <param name="errorHandler">The error handler.</param>
        public AsyncCommand(Func<Task> execute, Func<bool> canExecute = null, IErrorHandler errorHandler = null)
        {
            _execute = execute;
            _canExecute = canExecute;
            _errorHandler = errorHandler;
        }

        /// <summary>
        /// Determines whether this <see cref="AsyncCommand"/> can execute in its current state.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this command can be executed; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExecute()
        {
            // With no canExecute delegate, the result depends only on whether a run is in
            // progress.
            return !_isExecuting && (_canExecute?.Invoke() ?? true);
        }

        bool ICommand.CanExecute(object parameter) => CanExecute();

        /// <summary>
        /// Executes the <see cref="AsyncCommand"/> on the current command target.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        void ICommand.Execute(object parameter) => ExecuteAsync().FireAndForgetSafeAsync(_errorHandler);

        /// <summary>
        /// Executes the <see cref="AsyncCommand"/> on the current command target.
        /// </summary>
        public async Task ExecuteAsync()
        {
            // A call while another run is active does nothing except raise CanExecuteChanged.
            if (CanExecute())
            {
                try
                {
                    _isExecuting = true;
                    await _execute();
                }
                finally
                {
                    // Cleared in finally so a throwing delegate cannot leave the command blocked
                    // for good.
                    _isExecuting = false;
                    RaiseCanExecuteChanged();
                }
            }
            else
            {
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Raises the <see cref="CanExecuteChanged"/> event.
        /// </summary>
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    public class AsyncCommand<T> : IAsyncCommand<T>
    {
        private bool _isExecuting;
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;
        private readonly IErrorHandler _errorHandler;
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Creates a new command.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        /// <param name="errorHandler">The error handler.</param>
        public AsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, IErrorHandler errorHandler = null)
        {
            _execute = execute;
            _canExecute = canExecute;
            _errorHandler = errorHandler;
        }

        /// <summary>
        /// Determines whether this <see cref="AsyncCommand{T}"/> can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        /// <returns>
        /// <c>true</c> if this command can be executed; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExecute(T parameter)
        {
            return !_isExecuting && (_canExecute?.Invoke(parameter) ?? true);
        }

        /// <summary>
        /// Executes the <see cref="AsyncCommand{T}"/> on the current command target.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        public async Task ExecuteAsync(T parameter)
        {
            if (CanExecute(parameter))
            {
                try
                {
                    _isExecuting = true;
                    await _execute(parameter);
                }
                finally
                {
                    _isExecuting = false;
                    RaiseCanExecuteChanged();
                }
            }
            else
            {
                // Even if command failed to execute, raise CanExecuteChanged
                // to handle IsExecuting properties
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Raises the <see cref="CanExecuteChanged"/> event.
        /// </summary>
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);


        /// <summary>
        /// The cast throws when the parameter's type does not match T, for example null when T is a
        /// value type.
        /// </summary>
        bool ICommand.CanExecute(object parameter) => CanExecute((T)parameter);

        /// <summary>
        /// Executes the <see cref="AsyncCommand{T}"/> on the current command target.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        void ICommand.Execute(object parameter) => ExecuteAsync((T)parameter).FireAndForgetSafeAsync(_errorHandler);
    }
}

/*
 * Command contracts that expose an awaitable execute, a parameterless or typed CanExecute, and a
 * manual CanExecuteChanged trigger.
 */
using System.Threading.Tasks;
using System.Windows.Input;

namespace FenroTor.UI.Commands
{
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync();
        bool CanExecute();
        void RaiseCanExecuteChanged();
    }

    public interface IAsyncCommand<T> : ICommand
    {
        Task ExecuteAsync(T parameter);
        bool CanExecute(T parameter);
    }
}

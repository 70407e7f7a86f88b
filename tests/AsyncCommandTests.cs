/*
 * Exercises AsyncCommand and its generic form, both through ExecuteAsync and through the ICommand
 * interface. The tests hold the delegate open to watch the busy state, pass a canExecute that
 * answers false, make the delegate throw, and capture what reaches an IErrorHandler.
 */
using FenroTor.UI.Commands;
using FenroTor.UI.Commands.Threading;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xunit;

namespace FenroTor.UI.Tests
{
    /// <summary>
    /// The commands that MainWindow's buttons run: one run at a time, a false canExecute stops
    /// them, and a failure neither blocks the command nor escapes ICommand.Execute.
    /// </summary>
    public class AsyncCommandTests
    {
        [Fact]
        public async Task ExecuteAsync_RunsTheDelegateOnceAtATime()
        {
            int runs = 0;
            // The delegate awaits this task, so the first run stays in progress until SetResult
            // releases it. This lets the test see the busy state.
            var gate = new TaskCompletionSource<bool>();
            var command = new AsyncCommand(async () => { runs++; await gate.Task; });

            Task first = command.ExecuteAsync();
            Assert.False(command.CanExecute());
            // This second call comes while the first run is still pending, so it completes without
            // running the delegate and runs stays at 1.
            await command.ExecuteAsync();
            gate.SetResult(true);
            await first;

            Assert.Equal(1, runs);
            Assert.True(command.CanExecute());
        }

        [Fact]
        public async Task ExecuteAsync_DoesNotRunWhenCanExecuteAnswersFalse()
        {
            bool ran = false;
            var command = new AsyncCommand(() => { ran = true; return Task.CompletedTask; }, () => false);

            await command.ExecuteAsync();

            Assert.False(ran);
        }

        [Fact]
        public async Task ExecuteAsync_AfterTheDelegateThrows_CanRunAgainAndRaisesCanExecuteChanged()
        {
            int changed = 0;
            // The lambda throws when it is invoked, instead of returning a faulted task.
            var command = new AsyncCommand(() => throw new InvalidOperationException());
            command.CanExecuteChanged += (sender, e) => changed++;

            await Assert.ThrowsAsync<InvalidOperationException>(() => command.ExecuteAsync());

            Assert.True(command.CanExecute());
            // The count is fixed at one for the whole failed run. Raising the event both when the
            // busy state starts and when it ends would fail this assertion.
            Assert.Equal(1, changed);
        }

        [Fact]
        public void Execute_HandsTheExceptionToTheErrorHandler()
        {
            var error = new InvalidOperationException();
            var handler = new RecordingErrorHandler();
            ICommand command = new AsyncCommand(() => Task.FromException(error), errorHandler: handler);

            // Execute returns void, so the assertion below passes only if the handler has already
            // been called by the time Execute returns. Task.FromException supplies an
            // already-faulted task.
            command.Execute(null);

            Assert.Same(error, handler.Error);
        }

        [Fact]
        public void GenericExecute_HandsItsParameterToTheDelegate()
        {
            string received = null;
            ICommand command = new AsyncCommand<string>(parameter => { received = parameter; return Task.CompletedTask; });

            command.Execute("repair");

            Assert.Equal("repair", received);
        }

        /// <summary>
        /// Error holds only the most recent exception and stays null until HandleError is called.
        /// </summary>
        private class RecordingErrorHandler : IErrorHandler
        {
            public Exception Error { get; private set; }

            public void HandleError(Exception ex)
            {
                Error = ex;
            }
        }
    }
}

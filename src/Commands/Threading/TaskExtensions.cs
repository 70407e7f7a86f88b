using System;
using System.Threading.Tasks;

namespace FenroTor.UI.Commands.Threading
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Safely execute the Task without waiting for it to complete before moving to the next line of code; commonly known as "Fire And Forget". An action can be provided to log any exceptions thrown within the Task.
        /// </summary>
        /// <param name="task">Task</param>
        /// <param name="handler">Error Handler</param>
        public static async void FireAndForgetSafeAsync(this Task task, IErrorHandler handler = null)
        {
            try
            {
                await task;
            }
            catch (Exception ex)
            {
                handler?.HandleError(ex);
            }
        }
    }
}

/*
 * Error handler that accepts each exception and does nothing with it.
 */
using System;

namespace FenroTor.UI.Commands.Threading
{
    public class ErrorHandler : IErrorHandler
    {
        public void HandleError(Exception ex)
        {
        }
    }
}

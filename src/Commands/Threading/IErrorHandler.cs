/*
 * Callback that receives exceptions caught from fire-and-forget command tasks.
 */
using System;

namespace FenroTor.UI.Commands.Threading
{
    public interface IErrorHandler
    {
        void HandleError(Exception ex);
    }
}

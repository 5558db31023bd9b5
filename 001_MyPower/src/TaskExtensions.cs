/*
 * Runs a task without awaiting it at the call site while still passing its failure to a handler.
 */
using System;
using System.Threading.Tasks;

namespace MyPower
{
    public static class TaskExtensions
    {
        public static async void SafeFireAndForget(this Task task,
            bool returnToCallingContext,
            Action<Exception> onException = null)
        {
            // A null task is ignored.
            if (task != null)
            {
                try
                {
                    // returnToCallingContext decides whether onException runs back on the caller's
                    // context. With onException null the filter is false, so the exception escapes
                    // this async void method and is raised on the captured context.
                    await task.ConfigureAwait(returnToCallingContext);
                }
                // if the provided action is not null, catch and
                // pass the thrown exception
                catch (Exception ex) when (onException != null)
                {
                    onException(ex);
                }
            }
        }
    }
}

using System;
using System.Threading;
using Microsoft.Win32.SafeHandles;

/// <summary>
/// The module's native helpers.
/// </summary>
internal static unsafe class Module1
{
    /// <summary>
    /// Signals the event whose handle the waiter gave (the handle of an EventWaitHandle, or of a
    /// native event); the handle stays the waiter's.
    /// </summary>
    internal static int SetEvent(void* hEventV)
    {
        using (EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset))
        {
            SafeWaitHandle own = waitHandle.SafeWaitHandle;
            waitHandle.SafeWaitHandle = new SafeWaitHandle(new IntPtr(hEventV), false);
            own.Dispose();
            return waitHandle.Set() ? 1 : 0;
        }
    }
}

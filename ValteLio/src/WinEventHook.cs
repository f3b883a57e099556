using System;
using System.Windows.Automation;
using System.Windows.Threading;

namespace ValteLio
{
    /// <summary>
    /// Handlers receive the sender and an AccessibleEventArgs describing one window event.
    /// </summary>
    public delegate void AccessibleEventHandler(object sender, AccessibleEventArgs e);

    public class AccessibleEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Flags: the skip options can be combined, e.g. SKIPOWNTHREAD | SKIPOWNPROCESS = 3.
    /// </summary>
    [Flags]
    public enum WinEventHookType : uint
    {
        /// <summary>
        /// Zero is the default, so it cannot be tested with a bitwise AND; it applies whenever
        /// INCONTEXT (4) is not set.
        /// </summary>
        WINEVENT_OUTOFCONTEXT = 0,                   // Events are ASYNC, this is the default
        WINEVENT_SKIPOWNTHREAD = 1,                  // Don't call back for events on installer's thread
        WINEVENT_SKIPOWNPROCESS = 2,                 // Don't call back for events on installer's process
        /// <summary>
        /// In-context delivery is synchronous and runs the callback inside each process that raises
        /// the event.
        /// </summary>
        WINEVENT_INCONTEXT = 4,                      // Events are SYNC, this causes your dll to be injected into every process
    }
}

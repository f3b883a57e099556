/*
 * Declares a uint enum whose nonzero members are distinct single bits, so several can be combined
 * with bitwise OR.
 */
using System.Windows.Controls;
using Methods;
using DisplaySwitch;
using System.Windows;

namespace ValteLio.Controls
{
    public enum tagAR_STATE : uint
    {
        /// <summary>
        /// Zero sets no bit, so a combined value equals this member only when all other bits are
        /// clear.
        /// </summary>
        AR_ENABLED = 0x0,
        AR_DISABLED = 0x1,
        AR_SUPPRESSED = 0x2,
        AR_REMOTESESSION = 0x4,
        AR_MULTIMON = 0x8,
        AR_NOSENSOR = 0x10,
        AR_NOT_SUPPORTED = 0x20,
        AR_DOCKED = 0x40,
        AR_LAPTOP = 0x80
    }
}

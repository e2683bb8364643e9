/*
 * Log verbosity levels in increasing order, from none through trace.
 */
using UnityEngine;

namespace DigitalOpus.MB.Core
{
    public enum MB2_LogLevel
    {
        none,
        error,
        warn,
        info,
        debug,
        trace
    }
}

/*
 * Numbers seven profiling states, from InProgress at 0 through Exception at 6.
 */
using System;

namespace NordaRa.Models
{
    public enum ProfilingStatus
    {
        InProgress=0,
        Success=1,
        Failed =2,
        Cancelled =3,
        Interrupted = 4,
        LostConnection = 5,
        Exception =6
    }
}

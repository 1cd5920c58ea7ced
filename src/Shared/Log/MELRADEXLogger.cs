using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Melradex.Shared.Log
{
    /// <summary>
    /// The product's logger: traces method entry and exit, writes exceptions to standard error.
    /// </summary>
    public static class MELRADEXLogger
    {
        public static void LogStartMethod([CallerMemberName] string methodName = "")
        {
            Trace.WriteLine("Start " + methodName);
        }

        public static void LogEndMethod([CallerMemberName] string methodName = "")
        {
            Trace.WriteLine("End " + methodName);
        }

        public static void LogException(string message, Exception exception)
        {
            Console.Error.WriteLine(message + exception);
        }
    }
}

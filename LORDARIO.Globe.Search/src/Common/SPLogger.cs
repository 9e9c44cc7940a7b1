using System;
using Microsoft.SharePoint.Administration;

namespace LORDARIO.Globe.Common
{
    /// <summary>
    /// Writes operations messages for the farm's administrators.
    /// </summary>
    public static class SPLogger
    {
        /// <summary>
        /// Writes one line with the severity and the message to standard error.
        /// </summary>
        public static void LogToOperations(string message, EventSeverity severity)
        {
            Console.Error.WriteLine(severity + ": " + message);
        }
    }
}

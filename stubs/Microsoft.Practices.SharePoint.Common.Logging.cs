// Stand-in for the SharePoint guidance library's logging interface
// (Microsoft.Practices.SharePoint.Common.Logging), written from this project's calls. The callers of
// the cached connector hand in their own implementation, or null.
using Microsoft.SharePoint.Administration;

namespace Microsoft.Practices.SharePoint.Common.Logging
{
    public interface ILogger
    {
        void LogToOperations(string message);

        void LogToOperations(string message, EventSeverity severity);
    }
}

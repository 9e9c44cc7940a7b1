using System.Configuration;

namespace LORDARIO.Globe.DataAccess
{
    /// <summary>
    /// Where the Globe database is.
    /// </summary>
    public static class DatabaseManager
    {
        /// <summary>
        /// The "Globe" connection string of the configuration file.
        /// </summary>
        public static string EFConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["Globe"].ConnectionString; }
        }
    }
}

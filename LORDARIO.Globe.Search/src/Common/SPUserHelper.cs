using System.Globalization;
using Microsoft.SharePoint;

namespace LORDARIO.Globe.Common
{
    /// <summary>
    /// Reads facts about the current SharePoint user.
    /// </summary>
    public static class SPUserHelper
    {
        /// <summary>
        /// The two-letter region code of the current user's regional settings locale, such as "US"
        /// for LCID 1033. Needs a current SPContext and a user with regional settings.
        /// </summary>
        public static string GetUserCountry()
        {
            var localeId = SPContext.Current.Web.CurrentUser.RegionalSettings.LocaleId;
            return new RegionInfo((int)localeId).TwoLetterISORegionName;
        }
    }
}

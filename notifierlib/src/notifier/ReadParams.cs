/*
 * Exposes runtime parameters as static read-only properties. Most of them fetch one string from
 * notifierlib.cResourceManager.LoadString by a fixed key and turn any exception into an empty
 * string. utm_days instead works out a day count from an install date in the registry, taking the
 * hive and path from resource strings. Init loads every key of notifier.ini into one dictionary,
 * and FINALPARAMS reads from it, so FINALPARAMS returns an empty string until Init has run against
 * an existing file. No property caches its value, so each get repeats the lookup.
 */
namespace notifier
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// this class reads runtime params from File i.e. notifier.ini
    /// </summary>
    public static class ReadParams
    {

        /// <summary>
        ///  Gets UTM Source
        /// </summary>
        public static string utm_source
        {
            get
            {
                try
                {
                    // The string passed here is the exact key looked up. The other string
                    // properties follow the same pattern with their own key.
                    return notifierlib.cResourceManager.LoadString("utm_source");
                }
                catch (Exception)
                {
                }
                // Reached only when LoadString throws, so callers never see an exception and
                // cannot tell a failed lookup from a stored empty value.
                return "";
            }
        }

        /// <summary>
        ///  Gets UTM Medium
        /// </summary>
        public static string utm_medium
        {
            get
            {
                try
                {
                    return notifierlib.cResourceManager.LoadString("utm_medium");
                }
                catch (Exception)
                {
                }
                return "";
            }
        }

        /// <summary>
        ///  Gets UTM campaign
        /// </summary>
        public static string utm_campaign
        {
            get
            {
                try
                {
                    return notifierlib.cResourceManager.LoadString("utm_campaign");
                }
                catch (Exception)
                {
                }
                return "";
            }
        }

        /// <summary>
        ///  Gets affiliateid
        /// </summary>
        public static string affiliateid
        {
            get
            {
                try
                {
                    return notifierlib.cResourceManager.LoadString("affiliateid");
                }
                catch (Exception)
                {
                }
                return "";
            }
        }

        /// <summary>
        ///  Gets X-at
        /// </summary>
        public static string x_at
        {
            get
            {
                try
                {
                    // The resource key uses a hyphen, unlike the property name, so renaming one
                    // does not rename the other.
                    return notifierlib.cResourceManager.LoadString("x-at");
                }
                catch (Exception)
                {
                }
                return "";
            }
        }

        /// <summary>
        ///  Gets User Registered
        /// </summary>
        public static string isreg
        {
            get
            {
                try
                {
                    // Returned as raw text and not parsed to a boolean, so any conversion is up to
                    // the caller.
                    return notifierlib.cResourceManager.LoadString("isreg");
                }
                catch (Exception)
                {
                }
                return "";
            }
        }
        /// <summary>
        ///  Gets User Trial Expired
        /// </summary>
        public static string isexpired
        {
            get
            {
                try
                {
                    return notifierlib.cResourceManager.LoadString("isexpired");
                }
                catch (Exception)
                {
                }
                return "";
            }
        }

        /// <summary>
        /// Gets UTM Keywords
        /// </summary>
        public static string utm_term
        {
            get
            {
                try
                {
                    return notifierlib.cResourceManager.LoadString("utm_term");
                }
                catch (Exception)
                {
                }
                return "";
            }
        }

        /// <summary>
        /// Gets UTM Update
        /// </summary>
        public static string utm_updt
        {
            get
            {
                try
                {
                    return notifierlib.cResourceManager.LoadString("utm_updt");
                }
                catch (Exception)
                {
                }
                return "";
            }
        }

        /// <summary>
        /// Gets UTM_UPDATEDATE
        /// </summary>
        public static string utm_updatedate
        {
            get
            {
                try
                {
                    return notifierlib.cResourceManager.LoadString("utm_updatedate");
                }
                catch (Exception)
                {
                }
                return "";
            }
        }

        /// <summary>
        /// Gets the total days passed since installed. (installed counts as 0)
        /// </summary>
        public static int utm_days
        {
            get
            {
                // Starts at zero and stays zero on every path that cannot produce a non-negative
                // day count.
                int daysSpent = 0;
                try
                {
                    // Resolves the registry root from the REGHIVE resource string through
                    // cGlobalSettings, then reads the FirstInstallDate value under the
                    // REGPATHWITHOUTHIVE subkey. An exception anywhere in this chain is swallowed
                    // by the outer catch, and the result is 0.
                    DateTime installedDate = notifierlib.Notifier.GetInstalledDateTime(cGlobalSettings.GetRegistryKeyFromHive(cGlobalSettings.GetHiveFromPath(notifierlib.cResourceManager.LoadString("REGHIVE"))), notifierlib.cResourceManager.LoadString("REGPATHWITHOUTHIVE"), "FirstInstallDate");
                    // A date whose day equals DateTime.MinValue's is handled as no recorded
                    // install and gives 0.
                    if (installedDate.Date != DateTime.MinValue.Date)
                    {
                        try
                        {
                            CultureInfo InstallCultureinfo = new CultureInfo("en-US");
                            // Subtracts the install time from the local current time. Days
                            // truncates toward zero, so an install 3 days and 20 hours ago gives
                            // 3, and one earlier today gives 0.
                            var timespentTS = DateTime.Now - installedDate;
                            int daysSinceInstall = timespentTS.Days;
                            // An install date later than now gives a negative span, which is
                            // ignored, so the result stays 0.
                            if (daysSinceInstall >= 0)
                            {
                                daysSpent = daysSinceInstall;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures in this arithmetic are logged and not rethrown, while
                            // registry failures are dropped by the outer catch without logging.
                            cGlobalSettings.oLogger.WriteLogException("cGlobal:: UTM_DAYS: ", ex, false);
                        }
                    }
                    else
                    {
                        daysSpent = 0;
                    }
                    return daysSpent;
                }
                catch (Exception)
                {
                }
                return daysSpent;
            }
        }

        /// <summary>
        /// Gets Language Cddde
        /// </summary>
        public static string lang_code
        {
            get
            {
                try
                {
                    return notifierlib.cResourceManager.LoadString("lang_code");
                }
                catch (Exception)
                {
                }
                return "";
            }
        }

        /// <summary>
        ///  gets Machine-ID
        /// </summary>
        public static string macid
        {
            get
            {
                try
                {
                    return notifierlib.cResourceManager.LoadString("macid");
                }
                catch (Exception)
                {
                }
                return "";
            }
        }

        /// <summary>
        /// Gets Tenant ID
        /// </summary>
        public static string tid
        {
            get
            {
                try
                {
                    return notifierlib.cResourceManager.LoadString("tid");
                }
                catch (Exception)
                {
                }
                return "";
            }
        }

        /// <summary>
        /// gets the product GUID
        /// </summary>
        public static string productid
        {
            get
            {
                try
                {
                    return notifierlib.cResourceManager.LoadString("productid");
                }
                catch (Exception)
                {
                }
                return "";
            }
        }
        /// <summary>
        /// gets ProductName
        /// </summary>
        public static string productname
        {
            get
            {
                try
                {
                    return notifierlib.cResourceManager.LoadString("productname");
                }
                catch (Exception)
                {
                }
                return "";
            }
        }


        /// <summary>
        /// Set once, when the class is first used, to notifier.ini in the application's startup
        /// folder. It is public and writable, so assigning it before Init changes which file Init
        /// reads.
        /// </summary>
        public static string notifierIniPath = Path.Combine(Application.StartupPath, "notifier.ini");
        /// <summary>
        /// Holds the ini keys from all sections in one flat map. Only Init fills it, and FINALPARAMS
        /// reads it.
        /// </summary>
        private static Dictionary<string, string> UniqueStrings = new Dictionary<string, string>();

        /// <summary>
        /// reads all params from notifier.ini
        /// </summary>
        public static void Init()
        {
            // With no file present, Init does nothing and leaves the map as it was: empty unless
            // an earlier Init filled it.
            if (File.Exists(notifierIniPath))
            {
                cIniFile inif = new cIniFile(notifierIniPath);

                // Sections are handled in the order cIniFile returns them, and that order decides
                // which value wins for a key repeated across sections.
                List<string> sections = inif.GetSectionNames().ToList();
                foreach (var section in sections)
                {
                    // Union keeps the existing pairs ahead of the new section's pairs. GroupBy
                    // with First then keeps the first value seen for each key, which also stops
                    // ToDictionary from throwing on a duplicate key. Earlier entries therefore
                    // win: if section A sets FINALPARAMS=x and a later section B sets
                    // FINALPARAMS=y, the map holds x. Repeated Init calls never overwrite a key
                    // that is already loaded.
                    UniqueStrings = UniqueStrings.Union(inif.GetSectionValuesAsList(section)).GroupBy(x => x.Key).Select(y => y.First()).ToDictionary(item => item.Key, item => item.Value);
                }
            }
        }

        /// <summary>
        /// gets params which are not listed on cResourceManager
        /// GlobalSettings page has property for each param
        /// not based on Reflection because max params could differ based on parent's implementaion
        /// </summary>
        public static string FINALPARAMS
        {
            get
            {
                try
                {
                    // Read from the map that Init fills, with an empty string when the key is missing.
                    string sValue;
                    // The map uses the default string comparer, so the match is case-sensitive
                    // against the keys as cIniFile returned them.
                    return UniqueStrings.TryGetValue("FINALPARAMS", out sValue) ? sValue : "";
                }
                catch (Exception)
                {
                }
                // Reached only if the lookup throws, because a missing key already yields an empty
                // string above.
                return "";
            }
        }
    }
}

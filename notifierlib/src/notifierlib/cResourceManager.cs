/*
 * Loads text resources from INI files into the shared cGlobalSettings.dResStrings dictionary and
 * serves lookups from it. LoadString and findDuplicates read the dictionary that
 * LoadStringsFromIni builds. LoadString matches keys without regard to letter case, turns written
 * escape sequences into real characters and swaps some placeholder tokens for other entries.
 * ShiftString merges a fixed INI file beside the executable into a separate private dictionary
 * that nothing else here reads.
 */
using MyLogger;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace notifierlib
{
    public class cResourceManager
    {
        /// <summary>
        /// Keeps the reader from the latest LoadStringsFromIni call.
        /// </summary>
        private static cIniFile oIniReader = null;
        /// <summary>
        /// Filled only by ShiftString; being static, repeated calls merge into what earlier calls
        /// left.
        /// </summary>
        private static Dictionary<string, string> UniqueStrings = new Dictionary<string, string>();

        public void ShiftString()
        {
            // Path is the application's startup folder plus a fixed file name.
            var iniReader = new cIniFile(PathEx.Combine(Application.StartupPath, "old_eng_asp.ini"));

            foreach (var section in iniReader.GetSectionNames())
            {
                // The first entry per key is kept, also when a later section repeats a key that an
                // earlier section already added.
                UniqueStrings = UniqueStrings
                    .Union(iniReader.GetSectionValuesAsList(section)
                        .GroupBy(x => x.Key)
                        .Select(y => y.First()))
                    .GroupBy(item => item.Key)
                    .ToDictionary(item => item.Key, item => item.First().Value);
            }
        }

        /// <summary>
        /// Returns false only when opening the file or reading its section names throws; a section
        /// that fails is logged and skipped, and the result is still true.
        /// </summary>
        public static bool LoadStringsFromIni(string iniPath)
        {

            try
            {
                oIniReader = new cIniFile(iniPath);
                var sections = oIniReader.GetSectionNames();

                // Replaced only after the section names were read, so a file that cannot be opened
                // leaves the previous strings in place.
                cGlobalSettings.dResStrings = new Dictionary<string, string>();

                foreach (var section in sections)
                {
                    try
                    {
                        // Keys are upper-cased here, so lookups must upper-case too. A key repeated
                        // across sections, in any letter case, keeps its first value.
                        cGlobalSettings.dResStrings = cGlobalSettings.dResStrings
                            .Union(oIniReader.GetSectionValuesAsList(section)
                                .GroupBy(x => x.Key)
                                .Select(y => y.First()))
                            .GroupBy(item => item.Key.ToUpper())
                            .ToDictionary(item => item.Key, item => item.First().Value);
                    }
                    catch (System.Exception ex)
                    {
                        cGlobalSettings.oLogger.WriteLogException("LoadStringsFromIni:: " + section, ex, false);
                    }
                }

            }
            catch (System.Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("LoadStringsFromIni:: ", ex, false);
                return false;
            }
            return true;
        }

        public static void findDuplicates()
        {
            var sbFindings = new StringBuilder();

            // Groups keys by identical value with case-sensitive comparison; only values shared by
            // two or more keys are reported.
            var findings = cGlobalSettings.dResStrings
                .ToLookup(x => x.Value, x => x.Key)
                .Where(x => x.Count() > 1);

            foreach (var finding in findings)
            {
                var keyz = finding.Aggregate("", (s, v) => s + ", " + v);
                var str = $"Key {keyz}\tvalue: {finding.Key}";
                sbFindings.AppendLine(str);
            }

            Trace.WriteLine(sbFindings.ToString());
        }

        /// <summary>
        /// An unknown key is traced in upper case and yields an empty string rather than an error.
        /// </summary>
        public static string LoadString(string sKey)
        {
            sKey = sKey.ToUpper();

            if (cGlobalSettings.dResStrings.ContainsKey(sKey))
            {
                string str = cGlobalSettings.dResStrings[sKey];

                if (str.IndexOf("IDS_PB_APP_NAME") != -1)
                {
                    // This token is removed outright, not replaced with any text.
                    str = str.Replace("IDS_PB_APP_NAME", "");
                }
                if (str.IndexOf("\\r\\n") != -1)
                {
                    // Turns the written two-character pairs into a real carriage return and line
                    // feed.
                    str = str.Replace("\\r\\n", "\r\n");
                }
                if (str.IndexOf("\\t") != -1)
                {
                    str = str.Replace("\\t", "\t");
                }
                // The replacement entry is inserted as stored, without escape expansion; the
                // indexer throws if that entry is missing from the dictionary.
                if (str.IndexOf("IDS_LIVE_INTERNATIONAL_PHONE") != -1)
                {
                    str = str.Replace("IDS_LIVE_INTERNATIONAL_PHONE", cGlobalSettings.dResStrings["IDS_LIVE_INTERNATIONAL_PHONE"]);
                }
                if (str.IndexOf("IDS_LIVE_PHONE") != -1)
                {
                    str = str.Replace("IDS_LIVE_PHONE", cGlobalSettings.dResStrings["IDS_LIVE_PHONE"]);
                }


                // Unlike the phone tokens, the same key that is searched for supplies the
                // replacement text.
                if (str.IndexOf("IDS_OS_DETECTED") != -1)
                {
                    str = str.Replace("IDS_OS_DETECTED", cGlobalSettings.dResStrings["IDS_OS_DETECTED"]);
                }


                return str;
            }

            Trace.WriteLine(sKey);
            return "";
        }

    }
}

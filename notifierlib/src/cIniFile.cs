/*
 * Reads and writes an INI file through the Win32 private-profile functions in kernel32, using the
 * file path held in the path field. Single values are read into a StringBuilder. Section listings
 * are read into an unmanaged buffer of MaxSectionSize bytes that the API fills with null-separated
 * strings, which ConvertNullSeperatedStringToStringArray splits into arrays. GetSectionValues and
 * GetSectionKeys are both built on GetSectionValuesAsList and keep only the first occurrence of a
 * repeated key. The section readers catch exceptions, log them through cGlobalSettings.oLogger,
 * and return whatever result had been built, which is empty when the failure came early.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Security;
using System.IO;


    public class cIniFile
    {

        /// <summary>
        /// Size in bytes of the unmanaged buffer allocated on each section call; dividing by
        /// sizeof(char), which is 2, gives the 1,048,576 UTF-16 characters passed to the API as
        /// nSize.
        /// </summary>
        public const int MaxSectionSize = 2 * 1024 * 1024;
        /// <summary>
        /// Capacity in characters of the StringBuilder used for a single value read.
        /// </summary>
        public const int MaxValueSize = 16 * 1024;

        /// <summary>
        /// Backing field for Path; it stays null after the parameterless constructor until Path is
        /// assigned.
        /// </summary>
        public string path;

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurityAttribute]
        private static extern Int64 WritePrivateProfileString(string section, string key,
            string val, string filePath);

        /// <summary>
        /// StringBuilder overload of GetPrivateProfileString, used by IniReadValue.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key,
            string def, StringBuilder retVal, int size, string filePath);




        /// <summary>
        /// IntPtr overload of the same API, used by IniReadSections with a null key so that it
        /// lists key names.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileString(String lpAppName, String lpKeyName, String lpDefault,
                 IntPtr lpReturnedString, uint nSize, String lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileSectionNames(IntPtr lpszReturnBuffer, uint nSize, string lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileSection(string lpAppName, IntPtr lpReturnedString,
             uint nSize, string lpFileName);


        public string Path
        {
            get
            {
                return path;
            }
            set { path = value; }
        }

        /// <summary>
        /// INIFile Constructor
        /// </summary>
        /// <param name="INIPath">The path to the INI file.</param>
        public cIniFile(string INIPath)
        {
            path = INIPath;
        }

        public cIniFile()
        {
            
        }
        /// <summary>
        /// Function Write a Value to Ini file
        /// </summary>
        /// <param name="Section">The Section of the ini</param>
        /// <param name="Key">Name of key to write</param>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            // In the Win32 API, a null Key removes the whole section and a null Value removes the
            // key.
            WritePrivateProfileString(Section, Key, Value, this.path);
        }
        /// <summary>
        /// Function Read a Value from Ini file
        /// </summary>
        /// <param name="Section">The Section of the ini</param>
        /// <param name="Key">valye of key to read</param>
        public string IniReadValue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(MaxValueSize);
            // Passes 16383 as the size, one below the 16384-character capacity. A missing key gets
            // the "" default, so the method returns an empty string rather than null.
            GetPrivateProfileString(Section, Key, "", temp, 16383, path);
            return temp.ToString().Trim();

        }
        /// <summary>
        /// Function Retrieves the key names of the given section.
        /// </summary>
        /// <param name="sectionName">Name of a section that is to return</param>
        /// <returns>the scection key names</returns>
        public string[] IniReadSections(String sectionName)
        {
            int bytesReturned = 0;
            string[] sectionValues = new String[0];
            try
            {
                IntPtr pReturnedString = Marshal.AllocCoTaskMem(MaxSectionSize);
                try
                {
                    // With a null key, the API writes every key name in the section as a
                    // null-separated list and returns the number of characters copied, not
                    // counting the final terminator.
                    bytesReturned = GetPrivateProfileString(sectionName, null, null, pReturnedString, Convert.ToUInt32(MaxSectionSize / sizeof(char)), path);
                    sectionValues = ConvertNullSeperatedStringToStringArray(pReturnedString, bytesReturned);
                }
                finally
                {
                    Marshal.FreeCoTaskMem(pReturnedString);
                }
            }
            catch (Exception e)
            {
                cGlobalSettings.oLogger.WriteLogException("IniReadSections" + sectionName, e, false);
            }
         
            return sectionValues;
        }
        /// <summary>
        /// Turns a list such as "a\0b\0\0" with count 4 into an array. It reads valLength-1 = 3
        /// characters ("a\0b") and splits them into ["a","b"].
        /// </summary>
        private static string[] ConvertNullSeperatedStringToStringArray(IntPtr ptr, int valLength)
        {
            string[] tmp;
            // A count of zero means an empty or missing section. It returns an empty array,
            // because splitting an empty string would give [""].
            if (valLength == 0)
            {
                tmp = new String[0];
            }
            else
            {
                tmp = Marshal.PtrToStringUni(ptr, valLength - 1).Split(new char[] { '\0' });
            }
            return tmp;
        }
        public string[] GetSectionNames()
        {
            string[] sectionNames = new string[0];
            int bytesReturned;
            IntPtr pReturnedString = Marshal.AllocCoTaskMem(MaxSectionSize);
            try
            {
                // The return value counts characters, not bytes, despite the variable name; it is
                // the section names separated by nulls.
                bytesReturned = GetPrivateProfileSectionNames(pReturnedString, MaxSectionSize / sizeof(char), this.path);
                sectionNames = ConvertNullSeperatedStringToStringArray(pReturnedString, bytesReturned);
            }
            catch (Exception e)
            {
                cGlobalSettings.oLogger.WriteLogException("GetSectionNames", e, false);
            }
            finally
            {
                Marshal.FreeCoTaskMem(pReturnedString);
            }
            return sectionNames;
        }

        /// <summary>
        /// Function Retrieves the entire contents of the given section.
        /// </summary>
        /// <param name="sectionName">Name of a section that is to return</param>
        /// <returns>the scection contents</returns>
        public List<KeyValuePair<string, string>> GetSectionValuesAsList(string sectionName)
        {
            List<KeyValuePair<string, string>> idValues = new List<KeyValuePair<string, string>>();

            string[] sectionLines = new String[0];
            try
            {
                // This exception is caught by the outer handler below, so a null name is logged
                // and an empty list is returned.
                if (sectionName == null)
                {
                    throw new ArgumentNullException("sectionName");
                }
 
                IntPtr pReturnedString = Marshal.AllocCoTaskMem(MaxSectionSize);
                try
                {
                    // Each returned entry is one raw "key=value" line of the section.
                    int bytesReturned = GetPrivateProfileSection(sectionName, pReturnedString, MaxSectionSize / sizeof(char), this.path);
                    sectionLines = ConvertNullSeperatedStringToStringArray(pReturnedString, bytesReturned);
                    // The buffer is freed on both the success and failure paths. If the call
                    // failed, sectionLines stays empty and the loop adds nothing.
                    Marshal.FreeCoTaskMem(pReturnedString);
                }
                catch (Exception e)
                {
                    Marshal.FreeCoTaskMem(pReturnedString);
                    cGlobalSettings.oLogger.WriteLogException("GetSectionValuesAsList-" + sectionName, e, false);
                }

                idValues = new List<KeyValuePair<string, string>>(sectionLines.Length);
                for (int i = 0; i < sectionLines.Length; i++)
                {
                    // Splits at the first '=' only, so "url=a=b" gives key "url" and value "a=b".
                    int pos = sectionLines[i].IndexOf('=');
                    if (pos != -1)
                    {
                        string id = sectionLines[i].Substring(0, pos);
                        string val = sectionLines[i].Substring(pos + 1, sectionLines[i].Length - pos - 1);

                        // One leading quote and one trailing quote are removed independently, so
                        // "\"x\"" and "\"x" both become x.
                        if (val.StartsWith("\"")) 
                        { 
                            val= val.Substring(1);
                        }
                        if (val.EndsWith("\""))
                        {
                            val = val.Substring(0, val.Length-1);
                        }

                        idValues.Add(new KeyValuePair<string, string>(id,val));
                    }
                    else
                    {
                        // A line without '=' becomes a key with an empty value.
                        string id = sectionLines[i];
                        string val = "";
                        idValues.Add(new KeyValuePair<string, string>(id,val));
                    }
                }
            }
            catch (Exception e)
            {
                cGlobalSettings.oLogger.WriteLogException("GetSectionValuesAsList="+sectionName, e, false);
            }

            return idValues;
        }
        /// <summary>
        /// Function Retrieves the entire contents of the given section.
        /// </summary>
        /// <param name="sectionName">Name of a section that is to return</param>
        /// <returns>the scection contents</returns>
        public Dictionary<string, string> GetSectionValues(string sectionName)
        {
            // The key comparison is case-sensitive, and only the first value of a repeated key is
            // kept.
            List<KeyValuePair<string, string>> collIdValues = GetSectionValuesAsList(sectionName);
            Dictionary<string, string> dicIdValues = new Dictionary<string, string>(collIdValues.Count);
            foreach (var item in collIdValues)
            {
                    if (!dicIdValues.ContainsKey(item.Key))
                    {
                        dicIdValues.Add(item.Key, item.Value);
                    }
            }
 
            return dicIdValues;
        }


        /// <summary>
        /// Returns the distinct keys of the section in file order. The dictionary only records
        /// which keys have already been seen.
        /// </summary>
        public List<string> GetSectionKeys(string sectionName)
        {
            List<string> lstKeys = new List<string>();
            List<KeyValuePair<string, string>> collIdValues = GetSectionValuesAsList(sectionName);
            Dictionary<string, string> dicTemp = new Dictionary<string, string>(collIdValues.Count);
            foreach (var item in collIdValues)
            {
                if (!dicTemp.ContainsKey(item.Key))
                {
                    dicTemp.Add(item.Key, item.Value);
                    lstKeys.Add(item.Key);
                }
            }
            dicTemp.Clear();
            return lstKeys;
        }



    }

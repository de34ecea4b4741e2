using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;


namespace ApplicationInstance
{
    /// <summary>
    /// Provides information about the program itself.
    /// </summary>
    public static class ProgramInfo
    {
        /// <summary>
        /// Gets the GUID of the assembly.
        /// </summary>
        /// <value>GUID</value>
        public static string AssemblyGuid
        {
            // Returns an empty string when the entry assembly has no GuidAttribute.
            get
            {
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(GuidAttribute), false);
                if (attributes.Length == 0)
                {
                    return String.Empty;
                }
                return ((GuidAttribute)attributes[0]).Value;
            }
        }

        /// <summary>
        /// Gets the title of the assembly.
        /// </summary>
        /// <value>Title</value>
        public static string AssemblyTitle
        {
            // Uses AssemblyTitleAttribute, or the executable's file name without extension when
            // that attribute is missing or empty.
            get
            {
                // Get all Title attributes on this assembly
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                // If there is at least one Title attribute
                if (attributes.Length > 0)
                {
                    // Select the first one
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    // If it is not an empty string, return it
                    if (titleAttribute.Title != "")
                        return titleAttribute.Title;
                }
                // If there was no Title attribute, or if the Title attribute was the empty string, return the .exe name
                return Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().CodeBase);
            }
        }
    }
}

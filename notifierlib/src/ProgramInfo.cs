using System;
using System.Reflection;
using System.Runtime.InteropServices;

/// <summary>
/// Both properties read the entry assembly, so they describe the host executable rather than this
/// library.
/// </summary>
public static class ProgramInfo
{
    public static string AssemblyGuid
    {
        get
        {
            object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(GuidAttribute), false);
            // With no Guid attribute the result is an empty string, not null.
            if (attributes.Length == 0)
            {
                return String.Empty;
            }
            return ((GuidAttribute)attributes[0]).Value;
        }
    }
    
    /// <summary>
    /// An empty or missing title falls back to the executable file name taken from CodeBase.
    /// </summary>
    public static string AssemblyTitle
    {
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
            return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().CodeBase);
        }
    }
}

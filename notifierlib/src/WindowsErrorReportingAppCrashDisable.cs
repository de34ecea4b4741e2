using System;
using System.Linq;

/// <summary>
/// This class disables the Windows error reporting for the entire application
/// </summary>
internal static class WindowsErrorReportingAppCrashDisable
{
    /// <summary>
    /// Uint error modes to use the flags with it
    /// </summary>
    [Flags]
    internal enum ErrorModes : uint
    {
        /// <summary>
        /// Use the system default, which is to display all error dialog boxes
        /// </summary>
        SYSTEM_DEFAULT = 0x0,
        /// <summary>
        /// The system does not display the critical-error-handler message box.
        /// Instead, the system sends the error to the calling process
        /// </summary>
        SEM_FAILCRITICALERRORS = 0x0001,
        //The system automatically fixes memory alignment faults and makes them invisible to the application.
        //It does this for the calling process and any descendant processes.
        //This feature is only supported by certain processor architectures.
        SEM_NOALIGNMENTFAULTEXCEPT = 0x0004,
        /// <summary>
        /// The system does not display the Windows Error Reporting dialog
        /// </summary>
        SEM_NOGPFAULTERRORBOX = 0x0002,
        /// <summary>
        /// Do not display a message box when the system fails to find a file
        /// </summary>
        SEM_NOOPENFILEERRORBOX = 0x8000
    }

    /// <summary>
    /// Sets the error mode to disable the OS windows error messages (this methóod is per process and wont work from web-control)
    /// </summary>
    /// <returns>the previous error mode</returns>
    [System.Runtime.InteropServices.DllImport("kernel32.dll")]
    private static extern ErrorModes SetErrorMode(ErrorModes mode);

    /// <summary>
    /// Routine implementation of the SetErrorMode function
    /// </summary>
    public static void SetErrorMode()
    {
        // Any failure here is only logged, so startup continues even if the error mode cannot be
        // changed.
        try
        {
            // SetErrorMode returns the previous mode, so the inner call reads the current flags
            // and the outer call adds the new ones on top of them. Flags that were already set are
            // kept. SEM_NOALIGNMENTFAULTEXCEPT is not added. Between the two calls the process
            // briefly runs with mode 0.
            SetErrorMode(SetErrorMode(ErrorModes.SYSTEM_DEFAULT) | //get the system default errormode first
            ErrorModes.SEM_NOGPFAULTERRORBOX |//suppress OS error mesg
            ErrorModes.SEM_FAILCRITICALERRORS |
            ErrorModes.SEM_NOOPENFILEERRORBOX);
        }
        catch (Exception ex)
        {
            cGlobalSettings.oLogger.WriteLogException("SetErrorModeWin32", ex, false);
        }
    }
}

/*
 * Declares the native entry points used with the types in Native.cs: SHAppBarMessage for
 * application-bar requests and FindWindow to look up a top-level window by class or title.
 */
using System;
using System.Runtime.InteropServices;

namespace notifier
{
    #region Shell32 Ext
    public static class Shell32Ext
    {
        #region Method
        [DllImport("shell32.dll", SetLastError = true)]
        public static extern IntPtr SHAppBarMessage(ABM dwMessage, [In] ref APPBARDATA pData);
        #endregion
    }
    #endregion

    #region User32
    public static class User32
    {

        #region Method
        /// <summary>
        /// Either argument may be null to match any class or any title.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr FindWindow(String lpClassName, String lpWindowName);
        #endregion
    }
    #endregion
}

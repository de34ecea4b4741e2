using System;
using System.Runtime.InteropServices;

namespace notifierlib
{
    /// <summary>
    /// Win32 calls used by the updater and the notice.
    /// </summary>
    public static class cWin32APIs
    {
        public const int AW_VER_NEGATIVE = 0x00000008;
        public const int AW_ACTIVATE = 0x00020000;
        public const int AW_SLIDE = 0x00040000;

        [DllImport("user32")]
        public static extern bool AnimateWindow(IntPtr hWnd, int dwTime, int dwFlags);

        /// <summary>
        /// The same read as cIniFile.IniReadValue, for one value of the file at iniPath.
        /// </summary>
        public static string IniReadValue(string section, string key, string iniPath)
        {
            return new cIniFile(iniPath).IniReadValue(section, key);
        }
    }
}

/*
 * Four-edge rectangle with native sequential layout, embedded in APPBARDATA for the shell calls.
 */
using System.Runtime.InteropServices;

namespace notifier
{
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}

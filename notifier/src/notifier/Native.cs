/*
 * Interop definitions for the shell's application-bar calls: the screen edges, the message codes,
 * the state flags and the APPBARDATA record passed to SHAppBarMessage.
 */
using System;
using System.Runtime.InteropServices;

namespace notifier
{
    public enum ABE : uint
    {
        Left = 0,
        Top,
        Right,
        Bottom,
    }

    public enum ABM : uint
    {
        New = 0x00000000,
        Remove = 0x00000001,
        QueryPos = 0x00000002,
        SetPos = 0x00000003,
        GetState = 0x00000004,
        GetTaskbarPos = 0x00000005,
        Activate = 0x00000006,
        GetAutoHideBar = 0x00000007,
        SetAutoHideBar = 0x00000008,
        WindowPosChanged = 0x00000009,
        SetState = 0x0000000a,
    }

    public static class ABS
    {
        public const int Autohide = 1;
        public const int AlwaysOnTop = 2;
    }

    /// <summary>
    /// Sequential layout keeps the fields in native order for marshalling; cbSize has to hold the
    /// marshalled size of this struct before the record is passed to the shell.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct APPBARDATA
    {
        public uint cbSize;
        public IntPtr hWnd;
        public uint uCallbackMessage;
        public ABE uEdge;
        public RECT rc;
        public int lParam;
    }
}

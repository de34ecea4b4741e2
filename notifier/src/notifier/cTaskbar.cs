using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace notifier
{
    public sealed class cTaskbar
    {
        [DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        public enum DeviceCap
        {
            /// <summary>
            /// Logical pixels inch in Y
            /// </summary>
            LOGPIXELSY = 90,

            /// <summary>
            /// Height of the screen in raster lines.
            /// </summary>
            VERTRES = 10,
            /// <summary>
            /// Height of the desktop in raster lines.
            /// </summary>
            DESKTOPVERTRES = 117
        }

        /// <summary>
        /// Enum that contains all taskbar edges available.
        /// </summary>
        public enum TaskbarPosition
        {
            /// <summary>
            /// The taskbar is docked on the left hand side of the screen
            /// </summary>
            Left,
            /// <summary>
            /// The taskbar is docked at the top of the screen
            /// </summary>
            Top,
            /// <summary>
            /// The taskbar is docked on the right hand side of the screen
            /// </summary>
            Right,
            /// <summary>
            /// The taskbar is docked at the bottom of the screen
            /// </summary>
            Bottom,
            /// <summary>
            /// The taskbar is in an unknown position
            /// </summary>
            Unknown = -1
        }

        /// <summary>
        /// The class name of the taskbar window
        /// </summary>
        private const string ClassName = "Shell_TrayWnd";

        /// <summary>
        /// The taskbar location
        /// </summary>
        public Rectangle Bounds { get; private set; }

        /// <summary>
        /// Position of the taskbar
        /// </summary>
        public TaskbarPosition Position { get; private set; }

        /// <summary>
        /// Gets the top left point of the bounds
        /// </summary>
        public Point Location
        {
            get { return Bounds.Location; }
        }

        /// <summary>
        /// Gets the size of the taskbar.
        /// </summary>
        public Size Size
        {
            get { return Bounds.Size; }
        }

        /// <summary>
        /// Gets whether the taskbar is always on top
        /// </summary>
        public bool AlwaysOnTop { get; private set; }

        /// <summary>
        /// Gets whether the taskbar automatically hides
        /// </summary>
        public bool AutoHide { get; private set; }

        /// <summary>
        /// Working with the taskbar
        /// </summary>
        public cTaskbar()
        {
            IntPtr taskbarWnd = User32.FindWindow(ClassName, null);

            var data = new APPBARDATA();
            data.cbSize = (uint)Marshal.SizeOf(typeof(APPBARDATA));
            data.hWnd = taskbarWnd;

            IntPtr result = Shell32Ext.SHAppBarMessage(ABM.GetTaskbarPos, ref data);
            if (result == IntPtr.Zero)
            {
                throw new InvalidOperationException();
            }

            Position = (TaskbarPosition)data.uEdge;
            Bounds = Rectangle.FromLTRB(data.rc.left, data.rc.top,
                data.rc.right, data.rc.bottom);

            data.cbSize = (uint)Marshal.SizeOf(typeof(APPBARDATA));
            result = Shell32Ext.SHAppBarMessage(ABM.GetState, ref data);

            int state = result.ToInt32();
            AlwaysOnTop = (state & ABS.AlwaysOnTop) == ABS.AlwaysOnTop;
            AutoHide = (state & ABS.Autohide) == ABS.Autohide;
        }

        /// <summary>
        /// This gets the position of the tray nag window from the bottom of the screen
        /// The calculation for positioning changes based on the taskbar position setting chnages
        /// </summary>
        /// <param name="window"> The window object that will be placed at(00, 0) in the screen</param>
        /// <param name="dWindowLeft">To calculate and store the left position of the window</param>
        /// <param name="dWindowTop">To calculate and store the top position of the window</param>
        /// <param name="bUseDPIFactor">To indicate whether DPI factor is needed or be used</param>
        public void GetSystemTrayNagLocation(Form window, out double dWindowLeft, out double dWindowTop, bool bUseDPIFactor)
        {
            dWindowLeft = 0;
            dWindowTop = 0;

            float fScalingFactor = 1;
            try
            {
                if (bUseDPIFactor)
                {
                    fScalingFactor = cTaskbar.GetDPIScalingFactor();
                }

                if (fScalingFactor <= 0)
                {
                    fScalingFactor = 1;
                }

                Rectangle rect = Screen.PrimaryScreen.WorkingArea;
                switch (Position)
                {
                    case TaskbarPosition.Left:
                        dWindowLeft = (rect.Left);
                        dWindowTop = (rect.Height) - ((window.Height) / fScalingFactor);
                        break;

                    case TaskbarPosition.Top:
                        dWindowLeft = (rect.Width) - ((window.Width) / fScalingFactor);
                        dWindowTop = (rect.Top);
                        break;

                    case TaskbarPosition.Right:
                        dWindowLeft = (rect.Width) - ((window.Width) / fScalingFactor);
                        dWindowTop = (rect.Height) - ((window.Height) / fScalingFactor);
                        break;

                    case TaskbarPosition.Bottom:
                    default:
                        dWindowLeft = (rect.Width) - ((window.Width) / fScalingFactor);
                        dWindowTop = (rect.Height) - ((window.Height) / fScalingFactor);
                        break;
                }
            }
            catch (Exception)
            {

            }
        }

        public static float GetDPIScalingFactor()
        {
            float fScalingFactor = 1;
            try
            {
                using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                {
                    IntPtr hDC = g.GetHdc();
                    int nDPIY = cTaskbar.GetDeviceCaps(hDC, (int)cTaskbar.DeviceCap.LOGPIXELSY);
                    fScalingFactor = nDPIY / 96f;
                }
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("getScalingFactor", ex, false);
            }
            return fScalingFactor;
        }
    }
}

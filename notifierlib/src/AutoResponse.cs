using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

/// <summary>
/// try to auto-close the microsoft reporting window manually
/// </summary>
public class AutoResponse
{

    #region Constructors and Destructor

    /// <summary>
    /// An instance works on one window handle, kept in _window. The static tray refresh methods do
    /// not use it.
    /// </summary>
    public AutoResponse()
    {
    }

    /// <summary>
    /// Finds a parent window with a specifiec title-typiclly the root window
    /// </summary>
    /// <param name="className">Name of the class used in creating the window</param>
    /// <param name="windowText">Window title bar text</param>
    /// <returns>Window handle if successful, .NET NULL otherwise</returns>
    public IntPtr Find(string className, string windowText)
    {
        return FindWindow(className, windowText);
    }

    /// <summary>
    /// Finds a child window with a specified title
    /// </summary>
    /// <param name="parent">Parent window</param>
    /// <param name="after">Child window to search after</param>
    /// <param name="className">Name of the class used in creating the window</param>
    /// <param name="windowText">Window title bar text</param>
    /// <returns>Window handle if successful, .NET NULL otherwise</returns>
    public IntPtr Find(IntPtr parent, IntPtr after, string className, string windowText)
    {
        return FindWindowEx(parent, after, className, windowText);
    }

    /// <summary>
    /// Finds a child window of the specified parent window
    /// </summary>
    /// <param name="parent">Parent window</param>
    /// <param name="className">Name of the class used in creating the window</param>
    /// <param name="windowText">Window title bar text</param>
    /// <returns>Window handle if successful, .NET NULL otherwise</returns>
    public IntPtr Find(IntPtr parent, string className, string windowText)
    {
        // A zero child-after handle makes the search start at the first child of parent.
        return FindWindowEx(
            parent, IntPtr.Zero, className, windowText);
    }

    /// <summary>
    /// Sets the window to work on
    /// </summary>
    /// <param name="handle">Window handle</param>
    public void UseWindow(IntPtr handle)
    {
        // Only zero is rejected. A non-zero handle of a window that has since closed is still
        // accepted.
        if (!this.IsWindowValid(handle))
        {
            throw new ArgumentException("Window handle does not exist.", "handle");
        }
        this._window = handle;
    }

    /// <summary>
    /// Checks if the window handle if valid
    /// </summary>
    /// <param name="handle">Window handle to check against</param>
    /// <returns>true if the handle is not zero</returns>
    public bool IsWindowValid(IntPtr handle)
    {
        // The OS is not asked whether the window exists. Any non-zero value counts as valid.
        return (handle != IntPtr.Zero);
    }

    /// <summary>
    /// Gets/sets the automation library's internal window handle
    /// </summary>
    public IntPtr Window
    {
        get
        {
            return this._window;
        }
        set
        {
            this._window = value;
        }
    }

    #endregion

    #region Text functions

    /// <summary>
    /// Sets the text caption on the current window
    /// </summary>
    public void SetText(string text)
    {
        this.SetText(this.Window, text);
    }

    /// <summary>
    /// Sets the text caption on a specified window
    /// </summary>
    public void SetText(IntPtr handle, string text)
    {
        SetWindowText(handle, text);
    }

    public void SetEditText(string text)
    {

    }


    /// <summary>
    /// gets the text from the current window
    /// </summary>
    public string GetText()
    {
        return this.GetText(this.Window);
    }

    /// <summary>
    /// gets the text from a specified window
    /// </summary>
    public string GetText(IntPtr handle)
    {
        // Capacity is length plus one because GetWindowText copies at most nMaxCount - 1
        // characters and then a terminating null. For the title "OK" the length is 2, the capacity
        // is 3, and the full title is copied; without the +1 it would come back as "O".
        StringBuilder sb = new StringBuilder(
            GetWindowTextLength(handle) + 1);

        GetWindowText(
                handle, sb, sb.Capacity);

        return sb.ToString();
    }
    #endregion

    public void SetFocus()
    {
        SetFocus(this.Window);
    }

    /// <summary>
    /// SendMessage is synchronous, so this returns only after the window in Window has handled the
    /// click.
    /// </summary>
    public void ClickButton()
    {
        // Send a BM_CLICK message to the button
        SendMessage(Window, BM_CLICK, 0, 0);
    }

    /// <summary>
    /// Like ClickButton, this waits until the window has processed WM_CLOSE.
    /// </summary>
    public void CloseWindow()
    {
        SendMessage(Window, WM_CLOSE, 0, 0);
    }

    public void RefreshTaskbar()
    {
    }

    /// <summary>
    /// tries to refresh the taskkbar's Notification Area
    /// </summary>
    public static void RefreshTaskbarNotificationArea()
    {
        // Walks Shell_TrayWnd, then TrayNotifyWnd, then SysPager. If a level is not found, zero is
        // passed on as the parent, and FindWindowEx then searches top-level windows instead.
        IntPtr trayWindow = FindWindowEx(
            FindWindowEx(FindWindow("Shell_TrayWnd", null),
                                                              IntPtr.Zero, "TrayNotifyWnd", null),
                                                              IntPtr.Zero, "SysPager", null);
        // The toolbar caption differs between shell versions, so "Notification Area" is tried
        // first.
        IntPtr toolbarWindow = FindWindowEx(trayWindow, IntPtr.Zero, "ToolbarWindow32", "Notification Area");
        // Without that caption, the promoted toolbar is used. The toolbar inside the overflow
        // window is refreshed as well, because hidden icons live there.
        if (toolbarWindow == IntPtr.Zero)
        {
            toolbarWindow = FindWindowEx(trayWindow, IntPtr.Zero, "ToolbarWindow32", "User Promoted Notification Area");
            RefreshTaskbarNotificationArea(FindWindowEx(FindWindow("NotifyIconOverflowWindow", null),
                                                                                         IntPtr.Zero, "ToolbarWindow32", "Overflow Notification Area"));
        }
        // If neither caption matched, toolbarWindow is still zero here.
        RefreshTaskbarNotificationArea(toolbarWindow);
    }

    /// <summary>
    /// Synthetic mouse moves over every icon position let the toolbar drop icons whose owning
    /// process has exited.
    /// </summary>
    private static void RefreshTaskbarNotificationArea(IntPtr windowHandle)
    {
        RECT rect;
        GetClientRect(windowHandle, out rect);
        // Steps 5 pixels in each direction. lParam carries y in the high word and x in the low
        // word, as WM_MOUSEMOVE expects: x=10, y=20 gives (20 << 16) + 10 = 1310730. A 200x40 area
        // takes 40 * 8 = 320 messages.
        for (var x = 0; x < rect.right; x += 5)
            for (var y = 0; y < rect.bottom; y += 5)
                SendMessage(windowHandle, WM_MOUSEMOVE, 0, (y << 16) + x);
    }


    /// <summary>
    /// Same refresh, but the caption is chosen by OS major version instead of by probing, and the
    /// overflow area is not touched. Every exception is swallowed.
    /// </summary>
    public void RefreshTaskbarNotificationAreaOld()
    {
        try
        {
            RECT rect = new RECT();
            var toolbarWindow = new AutoResponse();
            var trayWindow = new AutoResponse();
            var trayNotifyWindow = new AutoResponse();
            var pagerWindow = new AutoResponse();
            trayWindow.Window = trayWindow.Find("Shell_TrayWnd", "");
            trayNotifyWindow.Window = trayNotifyWindow.Find(trayWindow.Window, "TrayNotifyWnd", "");
            pagerWindow.Window = pagerWindow.Find(trayNotifyWindow.Window, "SysPager", "");

            // Windows Vista and later report major version 6 or higher and use the "User Promoted
            // Notification Area" caption.
            if (Environment.OSVersion.Version.Major > 5)
            {
                toolbarWindow.Window = toolbarWindow.Find(pagerWindow.Window, IntPtr.Zero, "ToolbarWindow32",
                                                          "User Promoted Notification Area");
            }
            else
            {
                toolbarWindow.Window = toolbarWindow.Find(pagerWindow.Window, IntPtr.Zero, "ToolbarWindow32",
                                                          "Notification Area");
            }
            // Client coordinates start at 0,0, so right and bottom are the width and height the
            // loops walk.
            GetClientRect(toolbarWindow.Window, out rect);

            for (var x = 0; x < rect.right; x += 5)
            {
                for (var y = 0; y < rect.bottom; y += 5)
                {
                    var param = (y << 16) + x;
                    SendMessage(toolbarWindow.Window, WM_MOUSEMOVE, 0, param);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    #region Properties

    /// <summary>
    /// Shared by Window, UseWindow and the instance text, focus, click and close methods. It stays
    /// zero until set.
    /// </summary>
    IntPtr _window;
    // The window handle used by the unit

    //constants
    private const int CB_ERR = -1;
    private const int SEARCH_ALL = -1;
    private const int CB_SELECTSTRING = 0x014D;
    private const int WM_SETTEXT = 0x000C;
    private const int BM_CLICK = 0x00F5;
    private const int WM_CLOSE = 0x0010;
    /// <summary>
    /// WM_MOUSEMOVE is the message both tray refresh methods send.
    /// </summary>
    private const int WM_MOUSEMOVE = 0x0200;

    #endregion

    #region API Calls

    /// <summary>
    /// Finds a window by specifying its Class and/or WindowText
    /// </summary>
    /// <param name="lpClassName">Class of the window</param>
    /// <param name="lpWindowName">Window text</param>
    /// <returns>Window handle if successful, .NET IntPtr.Zero otherwise</returns>
    [DllImport("user32.dll")]
    static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

    /// <summary>
    /// Finds a child window
    /// </summary>
    /// <param name="hwndParent">Parent window handle</param>
    /// <param name="hwndChildAfter">Child window handle to search after</param>
    /// <param name="lpszClass">Class of the window</param>
    /// <param name="lpszWindow">Window text</param>
    /// <returns>Window handle if successful, .NET IntPtr.Zero otherwise</returns>
    [DllImport("user32.dll")]
    static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

    /// <summary>
    ///  Changes the title/text of a window
    /// </summary>
    /// <param name="hWnd">Window handle</param>
    /// <param name="lpString">new title/text</param>
    /// <returns>true if successful, false otherwise</returns>
    [DllImport("user32.dll")]
    static extern bool SetWindowText(IntPtr hWnd, string lpString);

    /// <summary>
    /// Gets the title/text of a window
    /// </summary>
    /// <param name="hWnd">Window handle</param>
    /// <param name="lpString">Destination string</param>
    /// <param name="nMaxCount">Maximum number of chars to copy</param>
    /// <returns>Length of the string copied</returns>
    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

    /// <summary>
    /// Gets the number if characters of the title/text of a window
    /// </summary>
    /// <param name="hWnd">Window title</param>
    /// <returns>Number of characters in the window</returns>
    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    static extern int GetWindowTextLength(IntPtr hWnd);


    /// <summary>
    /// Gets the client rectangle of a window
    /// </summary>
    /// <param name="hWnd">Window handle</param>
    /// <param name="RECT">Client rectangle</param>
    /// <returns>true if successful, false otherwise</returns>
    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    static extern bool GetClientRect(IntPtr hWnd, ref System.Drawing.Rectangle RECT);


    /// <summary>
    /// Sets the input focus on a window
    /// </summary>
    /// <param name="hWnd">Window handle</param>
    /// <returns>window handle of the window without input focus</returns>
    [DllImport("user32.dll")]
    static extern IntPtr SetFocus(IntPtr hWnd);

    /// <summary>
    /// Sends a Message to a window with an int and a string parameter
    /// </summary>
    /// <param name="hWnd">Window handle</param>
    /// <param name="Msg">Message</param>
    /// <param name="wParam">first parameter</param>
    /// <param name="lParam">second parameter</param>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, string lParam);

    /// <summary>
    /// Sends a Message to a window with an int and a long parameter
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, long lParam);

    /// <summary>
    /// Sends a Message to a window with both int parameters
    /// </summary>
    /// <param name="hWnd">Window handle</param>
    /// <param name="Msg">Message</param>
    /// <param name="wParam">first parameter</param>
    /// <param name="lParam">second parameter</param>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

    /// <summary>
    /// The out RECT overload is the one the tray refresh methods call.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern bool GetClientRect(IntPtr hWnd, out RECT lpRect);

    /// <summary>
    /// Field order must stay left, top, right, bottom to match the native RECT; reordering breaks
    /// the marshalled values.
    /// </summary>
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    #endregion
}

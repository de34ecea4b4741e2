/*
 * Wraps a raw window handle, passed in as a long, in an IWin32Window for Windows Forms calls that
 * take one.
 */
using System;
using System.Windows.Forms;

public class ParentWndWrapper : IWin32Window
{
    private IntPtr m_Handle = IntPtr.Zero;

    public ParentWndWrapper(long pParent)
    {
        this.m_Handle = (IntPtr)pParent;
    }

    public IntPtr Handle
    {
        get
        {
            return this.m_Handle;
        }
    }
}

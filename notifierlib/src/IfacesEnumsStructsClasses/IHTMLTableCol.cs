/*
 * Declares a dispatch-only COM interface for a table column, exposing span, width and horizontal
 * and vertical alignment. Calls bind by DispId through IDispatch rather than by vtable order.
 */
using System;
using System.Runtime.InteropServices;

namespace IfacesEnumsStructsClasses
{
    [ComImport, Guid("3050f23a-98b5-11cf-bb82-00aa00bdce0b"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable), ComVisible(true)]
    public interface IHTMLTableCol
    {
        [DispId(0x3e9)]
        string span { [return: MarshalAs(UnmanagedType.BStr)] get; set; }
        [DispId(-2147418107)]
        object width { get; set; }
        [DispId(-2147418040)]
        string align { [return: MarshalAs(UnmanagedType.BStr)] get; set; }
        [DispId(-2147413081)]
        string vAlign { [return: MarshalAs(UnmanagedType.BStr)] get; set; }
    }
}

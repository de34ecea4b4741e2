/*
 * Declares the COM interface for an HTML style sheet object, so managed code can read and change a
 * sheet's title, link, media and CSS text and add or remove its rules and imports. No managed
 * class implements it: each accessor and method is marked as a runtime call, and the interop layer
 * forwards it to the underlying COM object. Strings cross the boundary as BSTRs, and object
 * results come back as interface pointers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IfacesEnumsStructsClasses
{
    /// <summary>
    /// Without an InterfaceType attribute, a ComImport interface defaults to dual, so calls bind by
    /// vtable slot in declaration order; reordering or inserting members would shift every later
    /// call onto the wrong native slot.
    /// </summary>
    [ComImport]
    [Guid("3050F2E3-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeLibType((short)0x1040)]
    public interface IHTMLStyleSheet
    {
        [DispId(1001)]
        string title
        {
            // InternalCall with the Runtime code type gives the accessor no managed body; the
            // runtime performs the COM call and converts the returned BSTR to a managed string.
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1001)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1001)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Typed as this same interface, so a caller can step from an imported sheet up to the
        /// sheet that imports it.
        /// </summary>
        [DispId(1002)]
        IHTMLStyleSheet parentStyleSheet
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1002)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// Marshaled as an interface pointer and exposed as IHTMLElement, so the element that owns
        /// the sheet can be used directly through that interface.
        /// </summary>
        [DispId(1003)]
        IHTMLElement owningElement
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1003)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// The property and both of its accessors carry the same DispId, so late-bound callers
        /// reach one member for both reading and writing.
        /// </summary>
        [DispId(-2147418036)]
        bool disabled
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(-2147418036)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(-2147418036)]
            [param: In]
            set;
        }
        /// <summary>
        /// Get-only here, so managed code can test this flag but has no way to change it through
        /// this interface.
        /// </summary>
        [DispId(1004)]
        bool readOnly
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1004)]
            get;
        }
        /// <summary>
        /// Returned as a plain object, so callers must cast it to whatever interface they query for
        /// before using it.
        /// </summary>
        [DispId(1005)]
        object imports
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1005)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        [DispId(1006)]
        string href
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1006)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1006)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(1007)]
        string type
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1007)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        [DispId(1008)]
        string id
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1008)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        /// <summary>
        /// The index argument gives the position for the new import, and the int result is passed
        /// back unchanged from the COM method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1009)]
        int addImport([In][MarshalAs(UnmanagedType.BStr)] string bstrUrl, [In] int lIndex);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1010)]
        int addRule([In][MarshalAs(UnmanagedType.BStr)] string bstrSelector, [In][MarshalAs(UnmanagedType.BStr)] string bstrStyle, [In] int lIndex);
        /// <summary>
        /// Removal is by position only; there is no overload that takes a URL or a selector.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1011)]
        void removeImport([In] int lIndex);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1012)]
        void removeRule([In] int lIndex);
        [DispId(1013)]
        string media
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1013)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1013)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Setting this replaces the sheet's text as a whole, while addRule and removeRule change
        /// one rule at a time.
        /// </summary>
        [DispId(1014)]
        string cssText
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1014)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1014)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}

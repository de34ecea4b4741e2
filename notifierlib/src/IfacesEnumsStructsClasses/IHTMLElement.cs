using System.Runtime.InteropServices;

namespace IfacesEnumsStructsClasses
{
    /// <summary>
    /// MSHTML's element interface, as IHTMLStyleSheet.owningElement returns it. Dispatch-only and
    /// declared without members: nothing here calls into it.
    /// </summary>
    [ComImport, Guid("3050f1ff-98b5-11cf-bb82-00aa00bdce0b"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable), ComVisible(true)]
    public interface IHTMLElement
    {
    }
}

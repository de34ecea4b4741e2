// Stand-in for the browser engine behind WinForms' WebBrowser under Mono, which has none here.
// Mono's WinForms loads this assembly (mono-webkit) and creates Mono.WebKit.WebBrowser when
// MONO_BROWSER_ENGINE=webkit is set. It renders nothing and runs no script: navigating fetches the
// page over http(s) from 127.0.0.1 or localhost, or from a file URL (any other host is not asked,
// since this machine has no network, and counts as a failed load), then raises the load events on
// the UI thread so that DocumentCompleted fires once for each navigation. Its document gives the
// URL and the page's title and writes each InvokeScript call to standard error. Members that
// WinForms does not call on these paths throw NotSupportedException.
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser, INavigation
    {
        private Control m_Control;
        private Document m_Document;

        public bool Load(IntPtr handle, int width, int height)
        {
            m_Control = Control.FromHandle(handle);
            return m_Control != null;
        }

        public void Shutdown() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Activate() { }
        public void Deactivate() { }
        public void Resize(int width, int height) { }
        public void Render(byte[] data) { throw new NotSupportedException(); }
        public void Render(string html) { throw new NotSupportedException(); }
        public void Render(string html, string uri, string contentType) { throw new NotSupportedException(); }
        public void ExecuteScript(string script) { throw new NotSupportedException(); }

        public bool Initialized { get { return m_Control != null; } }
        public IWindow Window { get { throw new NotSupportedException(); } }
        public IDocument Document { get { return m_Document; } }
        public bool Offline { get { return false; } set { throw new NotSupportedException(); } }
        public INavigation Navigation { get { return this; } }

        public event NodeEventHandler KeyDown;
        public event NodeEventHandler KeyPress;
        public event NodeEventHandler KeyUp;
        public event NodeEventHandler MouseClick;
        public event NodeEventHandler MouseDoubleClick;
        public event NodeEventHandler MouseDown;
        public event NodeEventHandler MouseEnter;
        public event NodeEventHandler MouseLeave;
        public event NodeEventHandler MouseMove;
        public event NodeEventHandler MouseUp;
        public event EventHandler Focus;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event AlertEventHandler Alert;
        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event ProgressChangedEventHandler ProgressChanged;
        public event LoadFinishedEventHandler LoadFinished;
        public event StatusChangedEventHandler StatusChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event ContextMenuEventHandler ContextMenuShown;
        public event NavigationRequestedEventHandler NavigationRequested;

        /// <summary>
        /// Fetches the page on a worker thread, then raises started, committed and finished on the
        /// control's thread, a failed load too.
        /// </summary>
        public void Go(string url)
        {
            new Thread(() =>
            {
                string sPage = null;
                try
                {
                    Uri oUri = new Uri(url);
                    if (oUri.IsFile)
                    {
                        sPage = File.ReadAllText(oUri.LocalPath);
                    }
                    else if ((oUri.Scheme == "http" || oUri.Scheme == "https") && (oUri.Host == "127.0.0.1" || oUri.Host == "localhost"))
                    {
                        using (WebClient oClient = new WebClient())
                        {
                            sPage = oClient.DownloadString(oUri);
                        }
                    }
                    else
                    {
                        Console.Error.WriteLine("mono-webkit: not loaded, no network: " + url);
                    }
                }
                catch (System.Exception ex)
                {
                    Console.Error.WriteLine("mono-webkit: failed to load " + url + ": " + ex.Message);
                }
                Match oTitle = Regex.Match(sPage ?? "", "<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                Document oDocument = new Document(url, oTitle.Success ? oTitle.Groups[1].Value.Trim() : "");
                try
                {
                    m_Control.BeginInvoke((Action)(() =>
                    {
                        m_Document = oDocument;
                        if (LoadStarted != null) LoadStarted(this, new LoadStartedEventArgs(url, ""));
                        if (LoadCommited != null) LoadCommited(this, new LoadCommitedEventArgs(url));
                        if (LoadFinished != null) LoadFinished(this, new LoadFinishedEventArgs(url));
                    }));
                }
                catch (System.Exception ex)
                {
                    // The control went away before the page came.
                    Console.Error.WriteLine("mono-webkit: " + ex.Message);
                }
            }) { IsBackground = true }.Start();
        }

        public void Go(string url, LoadFlags flags) { Go(url); }
        public bool Back() { throw new NotSupportedException(); }
        public bool Forward() { throw new NotSupportedException(); }
        public void Home() { throw new NotSupportedException(); }
        public void Reload() { throw new NotSupportedException(); }
        public void Reload(ReloadOption option) { throw new NotSupportedException(); }
        public void Stop() { }
        public void Go(int offset) { throw new NotSupportedException(); }
        public void Go(int offset, bool relative) { throw new NotSupportedException(); }
        public bool CanGoBack { get { return false; } }
        public bool CanGoForward { get { return false; } }
        public int HistoryCount { get { return 0; } }
    }

    /// <summary>
    /// A loaded page: its URL and title. It has no elements, since nothing is rendered.
    /// </summary>
    public class Document : IDocument
    {
        private readonly string m_Url;
        private readonly string m_Title;

        public Document(string url, string title)
        {
            m_Url = url;
            m_Title = title;
        }

        // IDocument
        Mono.WebBrowser.DOM.IElement Mono.WebBrowser.DOM.IDocument.Active { get { throw new NotSupportedException(); } }
        System.String Mono.WebBrowser.DOM.IDocument.ActiveLinkColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.IElementCollection Mono.WebBrowser.DOM.IDocument.Anchors { get { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.IElementCollection Mono.WebBrowser.DOM.IDocument.Applets { get { throw new NotSupportedException(); } }
        System.String Mono.WebBrowser.DOM.IDocument.Background { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        System.String Mono.WebBrowser.DOM.IDocument.BackColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.IElement Mono.WebBrowser.DOM.IDocument.Body { get { throw new NotSupportedException(); } }
        System.String Mono.WebBrowser.DOM.IDocument.Charset { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        System.String Mono.WebBrowser.DOM.IDocument.Cookie { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.IElement Mono.WebBrowser.DOM.IDocument.DocumentElement { get { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.IDocumentType Mono.WebBrowser.DOM.IDocument.DocType { get { throw new NotSupportedException(); } }
        System.String Mono.WebBrowser.DOM.IDocument.Domain { get { throw new NotSupportedException(); } }
        System.String Mono.WebBrowser.DOM.IDocument.ForeColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.IElementCollection Mono.WebBrowser.DOM.IDocument.Forms { get { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.IElementCollection Mono.WebBrowser.DOM.IDocument.Images { get { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.IDOMImplementation Mono.WebBrowser.DOM.IDocument.Implementation { get { throw new NotSupportedException(); } }
        System.String Mono.WebBrowser.DOM.IDocument.LinkColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.IElementCollection Mono.WebBrowser.DOM.IDocument.Links { get { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.IStylesheetList Mono.WebBrowser.DOM.IDocument.Stylesheets { get { throw new NotSupportedException(); } }
        System.String Mono.WebBrowser.DOM.IDocument.Title { get { return m_Title; } set { throw new NotSupportedException(); } }
        System.String Mono.WebBrowser.DOM.IDocument.Url { get { return m_Url; } }
        System.String Mono.WebBrowser.DOM.IDocument.VisitedLinkColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.IWindow Mono.WebBrowser.DOM.IDocument.Window { get { throw new NotSupportedException(); } }
        event System.EventHandler Mono.WebBrowser.DOM.IDocument.LoadStopped { add { throw new NotSupportedException(); } remove { } }
        Mono.WebBrowser.DOM.IAttribute Mono.WebBrowser.DOM.IDocument.CreateAttribute(System.String name) { throw new NotSupportedException(); }
        Mono.WebBrowser.DOM.IElement Mono.WebBrowser.DOM.IDocument.CreateElement(System.String tagName) { throw new NotSupportedException(); }
        Mono.WebBrowser.DOM.IElement Mono.WebBrowser.DOM.IDocument.GetElementById(System.String id) { throw new NotSupportedException(); }
        Mono.WebBrowser.DOM.IElement Mono.WebBrowser.DOM.IDocument.GetElement(System.Int32 x, System.Int32 y) { return null; }
        Mono.WebBrowser.DOM.IElementCollection Mono.WebBrowser.DOM.IDocument.GetElementsByTagName(System.String id) { throw new NotSupportedException(); }
        void Mono.WebBrowser.DOM.IDocument.Write(System.String text) { throw new NotSupportedException(); }
        System.String Mono.WebBrowser.DOM.IDocument.InvokeScript(System.String script)
        {
            // HtmlDocument.InvokeScript hands over "eval ('name(args)');": the call is written out.
            Match oCall = Regex.Match(script, @"^eval \('(.*)'\);$", RegexOptions.Singleline);
            Console.Error.WriteLine("InvokeScript: " + (oCall.Success ? oCall.Groups[1].Value : script));
            return null;
        }
        System.Int32 Mono.WebBrowser.DOM.IDocument.GetHashCode() { throw new NotSupportedException(); }
        // INode
        Mono.WebBrowser.DOM.IAttributeCollection Mono.WebBrowser.DOM.INode.Attributes { get { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.INodeList Mono.WebBrowser.DOM.INode.ChildNodes { get { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.INode Mono.WebBrowser.DOM.INode.FirstChild { get { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.INode Mono.WebBrowser.DOM.INode.LastChild { get { throw new NotSupportedException(); } }
        System.String Mono.WebBrowser.DOM.INode.LocalName { get { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.INode Mono.WebBrowser.DOM.INode.Next { get { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.IDocument Mono.WebBrowser.DOM.INode.Owner { get { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.INode Mono.WebBrowser.DOM.INode.Parent { get { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.INode Mono.WebBrowser.DOM.INode.Previous { get { throw new NotSupportedException(); } }
        Mono.WebBrowser.DOM.NodeType Mono.WebBrowser.DOM.INode.Type { get { throw new NotSupportedException(); } }
        System.String Mono.WebBrowser.DOM.INode.Value { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        System.IntPtr Mono.WebBrowser.DOM.INode.AccessibleObject { get { throw new NotSupportedException(); } }
        event Mono.WebBrowser.DOM.NodeEventHandler Mono.WebBrowser.DOM.INode.Click { add { } remove { } }
        event Mono.WebBrowser.DOM.NodeEventHandler Mono.WebBrowser.DOM.INode.DoubleClick { add { throw new NotSupportedException(); } remove { } }
        event Mono.WebBrowser.DOM.NodeEventHandler Mono.WebBrowser.DOM.INode.KeyDown { add { throw new NotSupportedException(); } remove { } }
        event Mono.WebBrowser.DOM.NodeEventHandler Mono.WebBrowser.DOM.INode.KeyPress { add { throw new NotSupportedException(); } remove { } }
        event Mono.WebBrowser.DOM.NodeEventHandler Mono.WebBrowser.DOM.INode.KeyUp { add { throw new NotSupportedException(); } remove { } }
        event Mono.WebBrowser.DOM.NodeEventHandler Mono.WebBrowser.DOM.INode.MouseDown { add { throw new NotSupportedException(); } remove { } }
        event Mono.WebBrowser.DOM.NodeEventHandler Mono.WebBrowser.DOM.INode.MouseEnter { add { throw new NotSupportedException(); } remove { } }
        event Mono.WebBrowser.DOM.NodeEventHandler Mono.WebBrowser.DOM.INode.MouseLeave { add { throw new NotSupportedException(); } remove { } }
        event Mono.WebBrowser.DOM.NodeEventHandler Mono.WebBrowser.DOM.INode.MouseMove { add { throw new NotSupportedException(); } remove { } }
        event Mono.WebBrowser.DOM.NodeEventHandler Mono.WebBrowser.DOM.INode.MouseOver { add { throw new NotSupportedException(); } remove { } }
        event Mono.WebBrowser.DOM.NodeEventHandler Mono.WebBrowser.DOM.INode.MouseUp { add { throw new NotSupportedException(); } remove { } }
        event Mono.WebBrowser.DOM.NodeEventHandler Mono.WebBrowser.DOM.INode.OnFocus { add { throw new NotSupportedException(); } remove { } }
        event Mono.WebBrowser.DOM.NodeEventHandler Mono.WebBrowser.DOM.INode.OnBlur { add { throw new NotSupportedException(); } remove { } }
        Mono.WebBrowser.DOM.INode Mono.WebBrowser.DOM.INode.InsertBefore(Mono.WebBrowser.DOM.INode newChild, Mono.WebBrowser.DOM.INode refChild) { throw new NotSupportedException(); }
        Mono.WebBrowser.DOM.INode Mono.WebBrowser.DOM.INode.ReplaceChild(Mono.WebBrowser.DOM.INode newChild, Mono.WebBrowser.DOM.INode oldChild) { throw new NotSupportedException(); }
        Mono.WebBrowser.DOM.INode Mono.WebBrowser.DOM.INode.RemoveChild(Mono.WebBrowser.DOM.INode child) { throw new NotSupportedException(); }
        Mono.WebBrowser.DOM.INode Mono.WebBrowser.DOM.INode.AppendChild(Mono.WebBrowser.DOM.INode child) { throw new NotSupportedException(); }
        void Mono.WebBrowser.DOM.INode.FireEvent(System.String eventName) { throw new NotSupportedException(); }
        System.Int32 Mono.WebBrowser.DOM.INode.GetHashCode() { throw new NotSupportedException(); }
        System.Boolean Mono.WebBrowser.DOM.INode.Equals(System.Object obj) { throw new NotSupportedException(); }
        void Mono.WebBrowser.DOM.INode.AttachEventHandler(System.String eventName, System.EventHandler handler) { throw new NotSupportedException(); }
        void Mono.WebBrowser.DOM.INode.DetachEventHandler(System.String eventName, System.EventHandler handler) { throw new NotSupportedException(); }
        void Mono.WebBrowser.DOM.INode.AttachEventHandler(System.String eventName, System.Delegate handler) { throw new NotSupportedException(); }
        void Mono.WebBrowser.DOM.INode.DetachEventHandler(System.String eventName, System.Delegate handler) { throw new NotSupportedException(); }
    }
}

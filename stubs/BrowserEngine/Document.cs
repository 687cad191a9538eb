// Stand-in for a browser engine (see WebBrowser.cs): the loaded page's address and title; the
// rest of the DOM is not supported.
using System;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    /// <summary>
    /// Only Url and Title carry data, and WebBrowser.Fetch sets both on the control's thread after
    /// each fetch. Type reports Document. DocumentElement gives null where a real engine gives the
    /// page's root element.
    /// </summary>
    public class Document : IDocument
    {
        public string Url { get; set; }
        public string Title { get; set; }

        static Exception NotSupported() { return new NotSupportedException("the stand-in engine has no DOM"); }

        #region IDocument
        public IAttribute CreateAttribute(string name) { throw NotSupported(); }
        public IElement CreateElement(string tagName) { throw NotSupported(); }
        public IElement GetElementById(string id) { throw NotSupported(); }
        public IElement GetElement(int x, int y) { throw NotSupported(); }
        public IElementCollection GetElementsByTagName(string name) { throw NotSupported(); }
        public void Write(string text) { throw NotSupported(); }
        public string InvokeScript(string script) { throw NotSupported(); }
        public IElement Active { get { throw NotSupported(); } }
        public string ActiveLinkColor { get { throw NotSupported(); } set { throw NotSupported(); } }
        public IElementCollection Anchors { get { throw NotSupported(); } }
        public IElementCollection Applets { get { throw NotSupported(); } }
        public string Background { get { throw NotSupported(); } set { throw NotSupported(); } }
        public string BackColor { get { throw NotSupported(); } set { throw NotSupported(); } }
        public IElement Body { get { throw NotSupported(); } }
        public string Charset { get { throw NotSupported(); } set { throw NotSupported(); } }
        public string Cookie { get { throw NotSupported(); } set { throw NotSupported(); } }
        public IElement DocumentElement { get { return null; } }
        public IDocumentType DocType { get { throw NotSupported(); } }
        public string Domain { get { throw NotSupported(); } }
        public string ForeColor { get { throw NotSupported(); } set { throw NotSupported(); } }
        public IElementCollection Forms { get { throw NotSupported(); } }
        public IElementCollection Images { get { throw NotSupported(); } }
        public IDOMImplementation Implementation { get { throw NotSupported(); } }
        public string LinkColor { get { throw NotSupported(); } set { throw NotSupported(); } }
        public IElementCollection Links { get { throw NotSupported(); } }
        public IStylesheetList Stylesheets { get { throw NotSupported(); } }
        public string VisitedLinkColor { get { throw NotSupported(); } set { throw NotSupported(); } }
        public IWindow Window { get { throw NotSupported(); } }
        public event EventHandler LoadStopped;
        #endregion

        #region INode
        public INode InsertBefore(INode newChild, INode refChild) { throw NotSupported(); }
        public INode ReplaceChild(INode newChild, INode oldChild) { throw NotSupported(); }
        public INode RemoveChild(INode child) { throw NotSupported(); }
        public INode AppendChild(INode child) { throw NotSupported(); }
        public void FireEvent(string eventName) { throw NotSupported(); }
        public void AttachEventHandler(string eventName, EventHandler handler) { throw NotSupported(); }
        public void DetachEventHandler(string eventName, EventHandler handler) { throw NotSupported(); }
        public void AttachEventHandler(string eventName, Delegate handler) { throw NotSupported(); }
        public void DetachEventHandler(string eventName, Delegate handler) { throw NotSupported(); }
        public IAttributeCollection Attributes { get { throw NotSupported(); } }
        public INodeList ChildNodes { get { throw NotSupported(); } }
        public INode FirstChild { get { throw NotSupported(); } }
        public INode LastChild { get { throw NotSupported(); } }
        public string LocalName { get { throw NotSupported(); } }
        public INode Next { get { throw NotSupported(); } }
        public IDocument Owner { get { throw NotSupported(); } }
        public INode Parent { get { throw NotSupported(); } }
        public INode Previous { get { throw NotSupported(); } }
        public NodeType Type { get { return NodeType.Document; } }
        public string Value { get { throw NotSupported(); } set { throw NotSupported(); } }
        public IntPtr AccessibleObject { get { throw NotSupported(); } }
        public event NodeEventHandler Click, DoubleClick, KeyDown, KeyPress, KeyUp, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseOver, MouseUp, OnFocus, OnBlur;
        #endregion
    }
}

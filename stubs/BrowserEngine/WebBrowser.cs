// Stand-in for a browser engine, for Mono's WinForms WebBrowser (Mono loads it when
// MONO_BROWSER_ENGINE=webkit). It fetches pages over HTTP, follows redirects by hand so that each
// address reached is reported, and reads the page title. No rendering, script or DOM.
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    /// <summary>
    /// Go stores the address until Load supplies the control, then fetches it on a background
    /// thread. Each Go, Stop or Shutdown increments _navigation. OnUiThread runs a step on the
    /// control's thread only while the fetch's number still matches, so a superseded fetch ends at
    /// its next step or skips its final update. Unlike a real engine, it keeps no history:
    /// CanGoBack and CanGoForward are false, Back and Forward return false, and HistoryCount is
    /// zero. Offline stays false, and the Go overload with load flags and the Reload overload with
    /// an option ignore those arguments.
    /// </summary>
    public class WebBrowser : IWebBrowser, INavigation
    {
        Control _control;
        string _pendingUrl;
        int _navigation;
        readonly Document _document = new Document();

        #region IWebBrowser
        /// <summary>Called by WinForms with the WebBrowser control's handle.</summary>
        public bool Load(IntPtr handle, int width, int height)
        {
            _control = Control.FromHandle(handle);
            if (_pendingUrl != null) Go(_pendingUrl);
            return true;
        }

        public bool Initialized { get { return _control != null; } }
        public IWindow Window { get { return null; } }
        public IDocument Document { get { return _document; } }
        public bool Offline { get { return false; } set { } }
        public INavigation Navigation { get { return this; } }

        public void Shutdown() { Interlocked.Increment(ref _navigation); }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Activate() { }
        public void Deactivate() { }
        public void Resize(int width, int height) { }
        public void Render(byte[] data) { throw new NotSupportedException(); }
        public void Render(string html) { throw new NotSupportedException(); }
        public void Render(string html, string uri, string contentType) { throw new NotSupportedException(); }
        public void ExecuteScript(string script) { throw new NotSupportedException(); }

        public event NodeEventHandler KeyDown, KeyPress, KeyUp, MouseClick, MouseDoubleClick, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseUp;
        public event EventHandler Focus;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event AlertEventHandler Alert;
        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event Mono.WebBrowser.ProgressChangedEventHandler ProgressChanged;
        public event LoadFinishedEventHandler LoadFinished;
        public event StatusChangedEventHandler StatusChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event ContextMenuEventHandler ContextMenuShown;
        public event NavigationRequestedEventHandler NavigationRequested;
        #endregion

        #region INavigation
        /// <summary>Starts loading the address on a worker; a later Go supersedes it.</summary>
        public void Go(string url)
        {
            if (_control == null)
            {
                _pendingUrl = url;
                return;
            }
            int navigation = Interlocked.Increment(ref _navigation);
            new Thread(() => Fetch(navigation, url)) { IsBackground = true }.Start();
        }

        public void Go(string url, LoadFlags flags) { Go(url); }
        public void Stop() { Interlocked.Increment(ref _navigation); }
        public void Reload() { if (_document.Url != null) Go(_document.Url); }
        public void Reload(ReloadOption option) { Reload(); }
        public bool CanGoBack { get { return false; } }
        public bool CanGoForward { get { return false; } }
        public int HistoryCount { get { return 0; } }
        public bool Back() { return false; }
        public bool Forward() { return false; }
        public void Home() { }
        public void Go(int index) { throw new NotSupportedException(); }
        public void Go(int index, bool relative) { throw new NotSupportedException(); }
        #endregion

        /// <summary>
        /// Each address of the redirect chain is announced first (Navigating, which may cancel it);
        /// the last one is reported as loaded even when it could not be reached.
        /// </summary>
        void Fetch(int navigationV, string urlV)
        {
            string html = "";
            for (int hop = 0; hop < 20; hop++)
            {
                if (!OnUiThread(navigationV, () => RaiseLoadStarted(urlV))) return;
                string location = null;
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(urlV));
                    request.AllowAutoRedirect = false;
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        location = response.Headers["Location"];
                        html = new StreamReader(response.GetResponseStream()).ReadToEnd();
                    }
                }
                catch (WebException we)
                {
                    html = we.Response == null ? "" : new StreamReader(we.Response.GetResponseStream()).ReadToEnd();
                }
                catch (System.Exception)
                {
                    html = "";
                }
                if (string.IsNullOrEmpty(location)) break;
                urlV = new Uri(new Uri(urlV), location).ToString();
            }
            Match title = Regex.Match(html, "<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            OnUiThread(navigationV, () =>
            {
                _document.Url = urlV;
                _document.Title = title.Success ? HttpUtility.HtmlDecode(title.Groups[1].Value) : "";
                if (LoadCommited != null) LoadCommited(this, new LoadCommitedEventArgs(urlV));
                if (navigationV == _navigation && LoadFinished != null) LoadFinished(this, new LoadFinishedEventArgs(urlV));
                return true;
            });
        }

        /// <summary>
        /// WinForms drops the Cancel of its Navigating event, so a handler added last reads it.
        /// </summary>
        bool RaiseLoadStarted(string urlV)
        {
            System.Windows.Forms.WebBrowser browser = _control as System.Windows.Forms.WebBrowser;
            bool cancel = false;
            WebBrowserNavigatingEventHandler watch = (s, e) => cancel = e.Cancel;
            if (browser != null)
            {
                browser.Navigating -= watch;
                browser.Navigating += watch;
            }
            LoadStartedEventArgs args = new LoadStartedEventArgs(urlV, "");
            if (LoadStarted != null) LoadStarted(this, args);
            if (browser != null) browser.Navigating -= watch;
            return !cancel && !args.Cancel;
        }

        /// <summary>Runs on the control's thread while this navigation is the current one.</summary>
        bool OnUiThread(int navigationV, Func<bool> actionV)
        {
            try
            {
                return (bool)_control.Invoke(new Func<bool>(() => navigationV == _navigation && actionV()));
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}

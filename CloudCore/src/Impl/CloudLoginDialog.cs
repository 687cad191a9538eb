using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using CloudCore.Log;

namespace CloudCore.Impl
{
    /// <summary>
    /// 登录对话框：在WebBrowser中打开登录地址，把到达的每个地址交给消息解析器。
    /// </summary>
    public class CloudLoginDialog : CloudLoginAbstractDialog
    {
        protected WebBrowser loginWebBrowser;
        protected Label loginProgressLabel;

        /// <summary>
        /// New windows whose link is here open in the system browser.
        /// </summary>
        protected List<CloudDialogLink> _popLink = new List<CloudDialogLink>();
        /// <summary>
        /// New windows whose link is here open in the login browser.
        /// </summary>
        protected List<CloudDialogLink> _notPopLink = new List<CloudDialogLink>();

        public CloudLoginDialog(CloudOAuthMessageResolutionInterface urlResolutionV)
        {
            _urlResolution = urlResolutionV;
            InitializeComponent();
            InitLinkData();
        }

        public CloudLoginDialog(string requestUrlV, CloudOAuthMessageResolutionInterface urlResolutionV)
            : this(urlResolutionV)
        {
            _requestUrl = requestUrlV;
        }

        private void InitializeComponent()
        {
            this.loginProgressLabel = new Label();
            this.SuspendLayout();
            this.loginProgressLabel.Dock = DockStyle.Top;
            this.loginProgressLabel.Text = _loginProgressStr;
            this.Controls.Add(this.loginProgressLabel);
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.StartPosition = FormStartPosition.Manual;
            this.Load += new EventHandler(this.CloudLoginDialog_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The browser is made when the dialog loads, so that it lives on the dialog's own thread
        /// (ShowDialogAsync shows the dialog on another thread than the one that built it).
        /// </summary>
        private void InitLoginWebBrowser()
        {
            this.loginWebBrowser = new WebBrowser();
            this.loginWebBrowser.Dock = DockStyle.Fill;
            this.loginWebBrowser.ScriptErrorsSuppressed = true;
            this.loginWebBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.loginWebBrowser_DocumentCompleted);
            this.loginWebBrowser.Navigated += new WebBrowserNavigatedEventHandler(this.loginWebBrowser_Navigated);
            this.loginWebBrowser.Navigating += new WebBrowserNavigatingEventHandler(this.loginWebBrowser_Navigating);
            this.loginWebBrowser.NewWindow += new CancelEventHandler(this.loginWebBrowser_NewWindow);
            this.Controls.Add(this.loginWebBrowser);
            this.loginWebBrowser.BringToFront();
        }

        public override void SetLoginProgressStr(string loginProgressStrV)
        {
            base.SetLoginProgressStr(loginProgressStrV);
            loginProgressLabel.Text = _loginProgressStr;
        }

        #region protected method --------------------
        /// <summary>
        /// Fills _popLink and _notPopLink; the base has none.
        /// </summary>
        protected virtual void InitLinkData()
        {
        }

        protected virtual void loginWebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            loginProgressLabel.Visible = false;
        }

        /// <summary>
        /// A non-null session from the resolution closes the dialog: OK when its Result is true,
        /// else No.
        /// </summary>
        protected virtual void loginWebBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            if (e.Url == null || _urlResolution == null)
            {
                return;
            }
            try
            {
                _sessionDb = _urlResolution.ResolutionLoginUrlMessage(e.Url);
            }
            catch (Exception ex)
            {
                CloudLogFactory.PrintLogMessage("[Cloud Login Error]" + ex.Message);
                _sessionDb = new SessionDB.CloudSessionDataBase();
                _sessionDb.Result = false;
            }
            if (_sessionDb != null)
            {
                DialogResult = _sessionDb.Result ? DialogResult.OK : DialogResult.No;
            }
        }

        protected virtual void loginWebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
        }

        /// <summary>
        /// A link in _popLink opens in the system browser, one in _notPopLink in the login browser.
        /// </summary>
        protected virtual void loginWebBrowser_NewWindow(object sender, CancelEventArgs e)
        {
            string link = GetNewWindowLink(loginWebBrowser);
            CloudDialogLink popLink = _popLink.Find(cdl => cdl.IsMatch(link));
            if (popLink != null)
            {
                e.Cancel = true;
                System.Diagnostics.Process.Start(popLink.GetOpenUrl(link));
            }
            else if (_notPopLink.Exists(cdl => cdl.IsMatch(link)))
            {
                e.Cancel = true;
                loginWebBrowser.Navigate(link);
            }
        }

        /// <summary>
        /// The link that asks for the new window: the one the status bar shows.
        /// </summary>
        protected virtual string GetNewWindowLink(WebBrowser webBrowser)
        {
            string link = null;
            try
            {
                link = webBrowser.StatusText;
            }
            catch (Exception ex)
            {
                CloudLogFactory.PrintLogMessage("[Cloud Login Error]" + ex.Message);
            }
            return link ?? "";
        }
        #endregion

        private void CloudLoginDialog_Load(object sender, EventArgs e)
        {
            InitLoginWebBrowser();
            if (!string.IsNullOrEmpty(_requestUrl))
            {
                loginWebBrowser.Navigate(_requestUrl);
            }
        }
    }
}

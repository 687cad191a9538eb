/*
 * Runs the OAuth login page in an embedded browser and reads the page title after each load. A
 * title containing "Success code=" yields a code that the static connection exchanges for a
 * session, while "Denied error=", an empty code, a failed exchange or an exception produce a
 * session whose Result is false. Once _sessionDb is set, the dialog result becomes OK or No. A
 * page without either marker leaves _sessionDb and the dialog result unchanged.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CloudCore.Impl;
using CloudCore.SessionDB;

namespace GoogleDrive
{
    public class GoogleDriveCloudLoginDialog : CloudLoginDialog
    {
        public GoogleDriveCloudLoginDialog(CloudOAuthMessageResolutionInterface urlResolutionV)
            : base(urlResolutionV)
        { }

        public GoogleDriveCloudLoginDialog(string requestUrlV, CloudOAuthMessageResolutionInterface urlResolutionV)
            : base(requestUrlV, urlResolutionV)
        { }

        /// <summary>
        /// Pure pass-through to the base handler.
        /// </summary>
        protected override void loginWebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            base.loginWebBrowser_Navigating(sender, e);
        }
        protected override void loginWebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            base.loginWebBrowser_DocumentCompleted(sender, e);

            // Empty when the document title cannot be read, so the checks below find no marker.
            string webTitle = this.GetTitle();

            try
            {
                if (!string.IsNullOrEmpty(webTitle) && webTitle.Contains("Success code="))
                {
                    //取得Code           
                    string code = this.GetCode();
                    Console.WriteLine("[Code received]");
                    //轉換成token
                    CloudSessionDataBase tmpCsdb = null;
                    // Result is set to true only when the exchange returns a session.
                    if (!string.IsNullOrEmpty(code)) { tmpCsdb = GoogleDriveCloudClassFactory.GetStaticCloudConnect().GetExchangeTokenInfo(code); if (tmpCsdb != null) { tmpCsdb.Result = true; } }
                    // An empty code or a null exchange result still ends the attempt, as a session
                    // marked failed.
                    if (tmpCsdb == null) { tmpCsdb = new CloudSessionDataBase(); tmpCsdb.Result = false; }
                    this._sessionDb = tmpCsdb;
                }
            }
            catch (Exception ex)
            {
                // Any failure during code reading or exchange is recorded as a failed session.
                Console.WriteLine("[Cloud Core Error]" + ex.Message);
                this._sessionDb = new CloudSessionDataBase();
                this._sessionDb.Result = false;
            }
            // Checked after the success block, so a denied title overrides whatever that block
            // stored.
            if (webTitle.Contains("Denied error="))
            {
                this._sessionDb = new CloudSessionDataBase();
                this._sessionDb.Result = false;
            }

            // When _sessionDb is still null, no result is set and the dialog stays open for the
            // next page.
            if (this._sessionDb != null)
            {
                if (this._sessionDb.Result)
                {
                    DialogResult = DialogResult.OK;
                }
                else { DialogResult = DialogResult.No; }
            }
        }
        private string GetCode()
        {
            string result = "";

            result = GetTitle();

            // Keeps everything after the first '=', so "Success code=XYZ" gives "XYZ"; with no
            // '=', IndexOf returns -1 and the whole title is kept.
            result = result.Substring(result.IndexOf("=") + 1);
            Console.WriteLine("[WebBrowser Title read]");

            return result;
        }
        private string GetTitle()
        {
            string result = "";

            try
            {
                // Reading the document can throw before a page has loaded; the exception is logged
                // and an empty title is returned.
                result = this.loginWebBrowser.Document.Title;
            }
            catch (Exception ex)
            {
                Console.WriteLine("[Google Drive Get Code Error:]" + ex.Message);
            }

            return result;
        }

        protected override void InitLinkData()
        {
            // Only the bare site entry passes true as the third argument; all the account pages
            // pass false.
            _popLink.Add(new CloudDialogLink("https://accounts.google.com/RecoverAccount", "", false));
            _popLink.Add(new CloudDialogLink("https://accounts.google.com/SignUp", "", false));
            _popLink.Add(new CloudDialogLink("https://www.google.com/accounts", "", false));

            _popLink.Add(new CloudDialogLink("http://www.google.com/", "", true));
            _popLink.Add(new CloudDialogLink("https://www.google.com/accounts/TOS", "", false));
            _popLink.Add(new CloudDialogLink("http://www.google.com/intl", "", false));
            _popLink.Add(new CloudDialogLink("http://www.google.com/support/accounts", "", false));
        }
    }
}

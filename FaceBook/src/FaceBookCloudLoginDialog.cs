/*
 * Facebook login window built on the shared OAuth browser dialog. It registers Facebook page
 * addresses in the base dialog's link lists and gives the "not me" link special handling. When a
 * new-window link starts with that address, a flag is set. The next Navigated event then clears
 * the flag and sends the browser back to the original request URL instead of running the base
 * handler. GetNewWindowLink must therefore run before that Navigated event for the redirect to
 * happen; the other event overrides only pass through to the base.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CloudCore.Impl;
using CloudCore.Util;

namespace FaceBook
{
    public class FaceBookCloudLoginDialog : CloudLoginDialog
    {
        /// <summary>
        /// Prefix tested in GetNewWindowLink, and the only entry placed in _notPopLink.
        /// </summary>
        private string _notMeLink = "https://www.facebook.com/notme.php";

        public FaceBookCloudLoginDialog(CloudOAuthMessageResolutionInterface urlResolutionV) : base(urlResolutionV) { }
        public FaceBookCloudLoginDialog(string requestUrlV, CloudOAuthMessageResolutionInterface urlResolutionV) : base(requestUrlV, urlResolutionV) { }

        /// <summary>
        /// Set by GetNewWindowLink, then read and cleared by the next Navigated event.
        /// </summary>
        private bool isClickNotMe = false;

        /// <summary>
        /// Only adds entries to the inherited _popLink and _notPopLink lists. The r.php entry and
        /// the site-root entry are the only ones that pass extra constructor arguments; all others
        /// give just the address.
        /// </summary>
        protected override void InitLinkData()
        {
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/r.php", "https://www.facebook.com/r.php"));
            _popLink.Add(new CloudDialogLink("http://www.facebook.com/apps/application.php"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/apps/application.php"));
            _popLink.Add(new CloudDialogLink("http://www.facebook.com/recover/initiate"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/ajax/home/generic.php"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/?ref=logo"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/recover/initiate"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/", "", true));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/mobile/?ref=pf"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/find-friends?ref=pf"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/badges/?ref=pf"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/directory/people"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/directory/pages"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/directory/places"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/appcenter/?ref=pf"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/appcenter/category/games/?ref=pf"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/appcenter/category/music/?ref=pf"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/facebook"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/campaign/landing.php?"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/pages/create/?ref_type=sitefooter"));
            _popLink.Add(new CloudDialogLink("https://developers.facebook.com/?ref=pf"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/careers/?ref=pf"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/privacy/explanation"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/help/cookies/?ref=sitefooter"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/policies/?ref=pf"));
            _popLink.Add(new CloudDialogLink("https://www.facebook.com/help/?ref=pf"));

            _notPopLink.Add(new CloudDialogLink(_notMeLink));
        }

        protected override void loginWebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            base.loginWebBrowser_DocumentCompleted(sender, e);
        }

        protected override void loginWebBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // The flag is cleared before navigating, so the Navigated event raised by this
            // redirect goes to the base handler.
            if (isClickNotMe)
            {
                isClickNotMe = false;
                // _requestUrl is the inherited request address, so this reloads the starting login
                // page.
                this.loginWebBrowser.Navigate(_requestUrl);
            }
            else
                base.loginWebBrowser_Navigated(sender, e);
        }

        protected override void loginWebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            base.loginWebBrowser_Navigating(sender, e);
        }

        protected override void loginWebBrowser_NewWindow(object sender, CancelEventArgs e)
        {
            base.loginWebBrowser_NewWindow(sender, e);
        }

        protected override string GetNewWindowLink(WebBrowser webBrowser)
        {
            string link = base.GetNewWindowLink(webBrowser);
            if (link.StartsWith(_notMeLink))
            {
                isClickNotMe = true;
            }

            return link;
        }
    }
}

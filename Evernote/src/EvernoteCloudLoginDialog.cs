/*
 * Specializes the shared cloud login dialog for this note service by filling its link list and
 * changing how the embedded browser reacts to the service's logout page. When the browser is about
 * to open the logout page, the navigation is cancelled and the stored request URL is loaded again
 * with extra query parameters asking for a fresh login. Every other navigation, and the navigated
 * and document-completed events, go straight to the base class.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using CloudCore.Log;
using CloudCore.Impl;
using CloudCore;

namespace Evernote
{
    public class EvernoteCloudLoginDialog : CloudLoginDialog
    {
        #region Constructor
        /// <summary>
        /// Both constructors only forward to the base class; the second also hands over the request
        /// URL that the logout redirect below reuses as _requestUrl.
        /// </summary>
        public EvernoteCloudLoginDialog(CloudOAuthMessageResolutionInterface urlResolutionV)
            : base(urlResolutionV)
        { }

        public EvernoteCloudLoginDialog(String requestUrlV, CloudOAuthMessageResolutionInterface urlResolutionV)
            : base(requestUrlV, urlResolutionV)
        { }

        #endregion

        #region Heritance functions
        /// <summary>
        /// Fills _popLink with the service's pages. Two entries use the three-argument form with an
        /// empty string and false; all others pass only a URL.
        /// </summary>
        protected override void InitLinkData()
        {
            _popLink.Add(new CloudDialogLink("https://www.evernote.com/Home.action"));
            _popLink.Add(new CloudDialogLink("https://www.evernote.com/Registration.action"));
            _popLink.Add(new CloudDialogLink("https://www.evernote.com/RForgotPassword.action"));
            _popLink.Add(new CloudDialogLink("http://evernote.com/tos/"));
            _popLink.Add(new CloudDialogLink("http://evernote.com/privacy/"));
            _popLink.Add(new CloudDialogLink("http://evernote.com/"));
            _popLink.Add(new CloudDialogLink("http://evernote.com/privacy/3rd_party_app_permissions.php"));
            _popLink.Add(new CloudDialogLink("https://www.evernote.com/AuthorizedServices.action"));
            _popLink.Add(new CloudDialogLink("https://www.evernote.com/Settings.action"));
            _popLink.Add(new CloudDialogLink("https://evernote.com/contact/support"));
            _popLink.Add(new CloudDialogLink("https://www.evernote.com/GroupCreate.action"));
            _popLink.Add(new CloudDialogLink("https://trunk.evernote.com", "", false));
            _popLink.Add(new CloudDialogLink("https://appcenter.evernote.com", "", false));
            _popLink.Add(new CloudDialogLink("https://www.evernote.com/Gift.action"));
            _popLink.Add(new CloudDialogLink("https://www.evernote.com/referral/Invite.action?s=earnPoints"));
            _popLink.Add(new CloudDialogLink("https://www.evernote.com/Checkout.action?offer=accountMenu"));
        }

        /// <summary>
        /// Adds nothing to the base handler.
        /// </summary>
        protected override void loginWebBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            base.loginWebBrowser_Navigated(sender, e);
        }

        protected override void loginWebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Starts empty, so if reading the URL throws, the logout check below is false and the
            // base handler still runs.
            String requestUrl = "";

            try
            {
                requestUrl = e.Url.AbsoluteUri;
            }
            catch (Exception ex)
            {
                CloudLogFactory.PrintLogMessage("[CloudCore]" + ex.Message);
            }

            //*********************************************************************************************
            //* Added for evernote cloud to avoid error to user logout from evernote cloud
            //*********************************************************************************************
            if (requestUrl.StartsWith("https://www.evernote.com/Logout.action"))
            {
                // The extra parameters are joined with '&', so _requestUrl is expected to already
                // contain a query string.
                String aux = _requestUrl + "&oauth_callback=&embed=false&relogin=true";

                loginWebBrowser.Navigate(aux);
                // Cancelling stops the logout page from loading, and the return keeps the base
                // handler from also processing this URL.
                e.Cancel = true;
                return;
            }
            

            //*********************************************************************************************
            //* Default behavior
            //*********************************************************************************************
            base.loginWebBrowser_Navigating(sender, e);
        }

        /// <summary>
        /// Adds nothing to the base handler.
        /// </summary>
        protected override void loginWebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            base.loginWebBrowser_DocumentCompleted(sender, e);
        }
        #endregion


    }
}

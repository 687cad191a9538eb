/*
 * Runs the Evernote provider, loaded through Host.Load, against the shared test server in
 * ServerFixture.Server. The login test checks that the dialog's session token is valid on the
 * server and that the client built from it answers with the user id and notebook names. The
 * session test checks validity, refusal, storage per user and both ways of logging out. The
 * resolution test checks which callback addresses the message resolution accepts. A dialog
 * subclass sends the first navigation to the sign-out page so the test can count the authorize
 * requests the server records.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CloudCore;
using CloudCore.Data;
using CloudCore.SessionDB;
using Evernote;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every class in the "CloudServer" collection runs one after another under xunit, so token
    /// expiry, HoldSignIn and the server's recorded requests are not changed by a test running in
    /// parallel.
    /// </summary>
    [Collection("CloudServer")]
    public class EvernoteTests
    {
        /// <summary>
        /// xunit builds a new class instance for each test, so each test loads its own factory.
        /// </summary>
        readonly CloudClassFactoryInterface _factory = Host.Load("Evernote");

        [Fact]
        public void Login_InTheDialog_ExchangesTheVerifier_AndTheClientAnswers()
        {
            Assert.Equal("EvernoteCloudClassFactory", _factory.GetType().Name);
            Assert.Equal("Evernote", _factory.GetCloudInfoManager().GetCloudInfo().CloudName);
            CloudConnectInterface connect = _factory.GetCloudConnect();
            CloudSessionDataBase session = connect.Login(false);
            Assert.False(session.Cancel);
            // The token is checked in the server's token store, not only through the session's own
            // flags.
            Assert.True(ServerFixture.Server.Tokens.IsValid(session.Token));

            CloudClientInterface client = _factory.GetCloudClient(session);
            Assert.Equal(CloudServer.EvernoteService.UserId, client.GetUserInfo().Id);
            // Assert.Equal on sequences compares order too, so the notebooks must come back in
            // this order.
            Assert.Equal(new[] { "First Notebook", "Recipes" }, client.GetAllRootFolders().Select(n => n.Name));
            // The test expects no quota object from this provider.
            Assert.Null(client.GetUserQuotaInfo());
        }

        [Fact]
        public void Session_ValidOrRefused_LogoutInBackgroundAndThroughTheDialog()
        {
            CloudConnectInterface connect = _factory.GetCloudConnect();
            CloudSessionDataBase session = connect.Login(IntPtr.Zero, true);
            Assert.True(connect.IsSessionDbValid(session));
            // A token the server never issued is reported as invalid, and the refresh on the next
            // line fails for it as well.
            Assert.False(connect.IsSessionDbValid(new CloudSessionDataBase { Token = "refused" }));
            Assert.False(connect.RefreshSessionDb(new CloudSessionDataBase { Token = "refused" }));
            connect.AddSessionDb(CloudServer.EvernoteService.UserId, session);
            // Assert.Same requires the stored instance itself back, not an equal copy.
            Assert.Same(session, connect.GetSessionDb(CloudServer.EvernoteService.UserId));

            Assert.True(connect.Logout(session));
            Assert.False(connect.IsSessionDbValid(session));
            CloudSessionDataBase other = connect.Login(false);
            Assert.True(connect.Logout(other, true, IntPtr.Zero));
            Assert.False(connect.IsSessionDbValid(other));
        }

        [Fact]
        public void Resolution_VerifierRefusalAndUnrelatedAddress()
        {
            EvernoteCloudQAuthMessageResolution res = new EvernoteCloudQAuthMessageResolution();
            string callback = EvernoteCloudUrlFactory.GetCallbackUrl();
            // A callback address that carries only oauth_token and no verifier gives a session
            // whose Result is false.
            Assert.False(res.ResolutionLoginUrlMessage(new Uri(callback + "?oauth_token=en-temp-x")).Result);
            // An address other than the callback gives null, even though it carries a verifier.
            Assert.Null(res.ResolutionLoginUrlMessage(new Uri("http://127.0.0.1/other?oauth_verifier=v")));

            // a verifier from the authorize page is exchanged for the token
            string login = new EvernoteCloudUrlFactory().GetLoginUrl("key", "secret", "");
            CloudSessionDataBase session = Host.SignIn(login, res);
            Assert.True(session.Result);
            Assert.True(ServerFixture.Server.Tokens.IsValid(session.Token));
            // The note store address of the session must end in the shard path that the test
            // server hands out.
            Assert.EndsWith("/shard/s1/notestore", session.GetParameter("edam_noteStoreUrl"));
        }

        /// <summary>The user follows the "sign out" link of the authorize page.</summary>
        class SignOutFirstDialog : EvernoteCloudLoginDialog
        {
            /// <summary>
            /// Set on the first navigation, so only that one is redirected to the sign-out page and
            /// every later navigation goes to the base handler.
            /// </summary>
            bool _signedOut;
            public SignOutFirstDialog(string requestUrlV) : base(requestUrlV, new EvernoteCloudQAuthMessageResolution()) { }

            protected override void loginWebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
            {
                if (!_signedOut)
                {
                    _signedOut = true;
                    // Cancelling the Navigating event stops the first page from loading, so its
                    // request never reaches the server.
                    e.Cancel = true;
                    loginWebBrowser.Navigate("https://www.evernote.com/Logout.action");
                    return;
                }
                base.loginWebBrowser_Navigating(sender, e);
            }
        }

        [Fact]
        public void Dialog_LogoutPageIsCancelled_AndTheAuthorizePageAskedAgainWithRelogin()
        {
            string login = new EvernoteCloudUrlFactory().GetLoginUrl("key", "secret", "");
            SignOutFirstDialog dialog = new SignOutFirstDialog(login);
            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            Assert.True(dialog.GetSessionDB().Result);
            // Takes everything after the 12-character "oauth_token=", for example "abc" from
            // ".../OAuth.action?oauth_token=abc".
            string token = login.Substring(login.IndexOf("oauth_token=") + 12);
            string[] asked = ServerFixture.Server.Requests.Where(r => r.Contains(token) && r.Contains("OAuth.action")).ToArray();
            // The first authorize navigation was cancelled, so the single recorded request must be
            // the repeated one, and it must carry relogin=true.
            Assert.Single(asked);
            Assert.Contains("relogin=true", asked[0]);
        }
    }
}

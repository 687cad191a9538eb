/*
 * Exercises the SkyDrive provider against the local server that the CloudServer collection fixture
 * starts. Each test instance loads the provider DLL through Host and signs in once through the
 * login URL and the OAuth resolution. Client builds a new client from the factory on each access,
 * and every client shares that one session, so a token that one call refreshes is seen by the next
 * call. The tests cover login and logout, session refresh, user and quota data, browsing, folder
 * edits, transfers and the parsing of redirect addresses, and they check results against the
 * SkyServer constants and the server's token store.
 */
using System;
using System.IO;
using System.Linq;
using CloudCore;
using CloudCore.Data;
using CloudCore.SessionDB;
using SkyDrive;
using Xunit;
using SkyServer = CloudServer.SkyDriveService;

namespace Tests
{
    /// <summary>
    /// The collection ties this class to ServerFixture, which must set CLOUD_SERVER before the URL
    /// factory or the field initializers below build any address.
    /// </summary>
    [Collection("CloudServer")]
    public class SkyDriveTests
    {
        readonly CloudClassFactoryInterface _factory = Host.Load("SkyDrive");
        /// <summary>
        /// Field initializers run for each test instance, so each test signs in anew, and expiring
        /// or refreshing a token touches only this test's session.
        /// </summary>
        readonly CloudSessionDataBase _session = SignIn();

        static CloudSessionDataBase SignIn()
        {
            // Host.SignIn does not follow redirects; it takes the Location header of the first
            // response and passes it to the resolution.
            return Host.SignIn(new SkyDriveCloudUrlFactory().GetLoginUrl("app", "", "wl.skydrive"), new SkyDriveCloudOAuthMessageResolution());
        }

        /// <summary>
        /// A new client for each access, all bound to the same _session object.
        /// </summary>
        CloudClientInterface Client { get { return _factory.GetCloudClient(_session); } }

        [Fact]
        public void Login_InTheDialog_ExchangesTheCode()
        {
            // The session must not be cancelled, its token must be live in the server's token
            // store, and its refresh token must carry the "refresh-" prefix.
            CloudSessionDataBase session = _factory.GetCloudConnect().Login(false);
            Assert.False(session.Cancel);
            Assert.True(ServerFixture.Server.Tokens.IsValid(session.Token));
            Assert.StartsWith("refresh-", session.RefreshToken);
        }

        [Fact]
        public void Logout_InBackgroundAndThroughTheDialog()
        {
            CloudConnectInterface connect = _factory.GetCloudConnect();
            // The first overload takes only the session; the second passes true and a zero window
            // handle.
            Assert.True(connect.Logout(_session));
            Assert.True(connect.Logout(_session, true, IntPtr.Zero));
        }

        [Fact]
        public void Session_CheckRefreshAndKeepPerUser()
        {
            CloudConnectInterface connect = _factory.GetCloudConnect();
            Assert.True(connect.IsSessionDbValid(_session));
            Assert.False(connect.RefreshSessionDb(_session));   // still valid: nothing to do

            string old = _session.Token;
            // Expiring the token on the server leaves the session's fields as they were, so only
            // the server-side check can notice the change.
            ServerFixture.Server.Tokens.Expire(old);
            Assert.False(connect.IsSessionDbValid(_session));
            Assert.True(connect.RefreshSessionDb(_session));
            Assert.NotEqual(old, _session.Token);
            Assert.True(connect.IsSessionDbValid(_session));
            // An unknown refresh token makes RefreshSessionDb return false rather than throw.
            Assert.False(connect.RefreshSessionDb(new CloudSessionDataBase { Token = "x", RefreshToken = "unknown" }));

            connect.AddSessionDb(SkyServer.UserId, _session);
            // The store keyed by user id returns the very instance that was added.
            Assert.Same(_session, connect.GetSessionDb(SkyServer.UserId));
        }

        [Fact]
        public void Client_RefreshesAnExpiredTokenAndAnswers()
        {
            Assert.Equal(SkyServer.UserId, Client.GetUserInfo().Id);
            string old = _session.Token;
            // After a server-side expiry, the next client call must refresh and write the new
            // token back into _session, and a later write call must still succeed.
            ServerFixture.Server.Tokens.Expire(old);
            Assert.Equal("Sky User", Client.GetUserInfo().Name);
            Assert.NotEqual(old, _session.Token);
            Assert.NotNull(Client.CreateRootItem("after refresh", ""));
        }

        [Fact]
        public void UserInfoAndQuota()
        {
            CloudUserInfo user = Client.GetUserInfo();
            Assert.Equal("Sky", user.FirstName);
            CloudUserQuotaInfo quota = Client.GetUserQuotaInfo();
            Assert.Equal(SkyServer.Quota, quota.QuotaTotal);
            // Used is derived from total minus surplus: for example, a total of 100 and a surplus
            // of 30 give 70.
            Assert.Equal(quota.QuotaTotal - quota.QuotaSurplus, quota.QuotaUsed);
            Assert.True(quota.QuotaUsed > 0);
        }

        [Fact]
        public void Browse_RootMergesSharedItems_FolderChildrenAndDetail()
        {
            CloudItemInfo root = Client.GetSuperRootFolder();
            Assert.True(Client.IsSuperRootId(root.Id));
            CloudItemInfo folder = Client.CreateRootItem("Browse", "");
            CloudItemInfo sub = Client.CreateItem(folder.Id, "Sub", "");
            // The folder now holds one subfolder and one 10-byte file, which is why both the child
            // count and the detail Count below are 2.
            string fileId = _factory.GetCloudUpDownloadClient(_session).UploadFileSync(folder.Id, Host.TempFile("a.txt", 10), new RecordingStatus());

            CloudItemInfo[] rootItems = Client.GetAllRootItems();
            Assert.Contains(rootItems, i => i.Id == folder.Id);
            Assert.Contains(rootItems, i => i.Name == "Team");        // shared with the user, after the own ones
            Assert.Contains(rootItems, i => i.Name == "plan.txt");
            // The user's own items come before the items shared with the user.
            Assert.True(Array.FindIndex(rootItems, i => i.Id == folder.Id) < Array.FindIndex(rootItems, i => i.Name == "Team"));
            Assert.Equal(0, rootItems.Single(i => i.Name == "Team").EditType);    // shared: not editable
            Assert.NotEqual(0, rootItems.Single(i => i.Id == folder.Id).EditType);
            // The shared folder "Team" appears among the root folders, while "plan.txt" appears
            // only among the root files.
            Assert.Contains(Client.GetAllRootFolders(), i => i.Name == "Team");
            Assert.DoesNotContain(Client.GetAllRootFolders(), i => i.Name == "plan.txt");
            Assert.Contains(Client.GetAllRootFiles(), i => i.Name == "plan.txt");

            Assert.Equal(new[] { sub.Id }, Client.GetAllFolders(folder.Id).Select(i => i.Id));
            Assert.Equal(new[] { fileId }, Client.GetAllFiles(folder.Id).Select(i => i.Id));
            Assert.Equal(2, Client.GetAllItems(folder.Id).Length);
            Assert.Equal(2, Client.GetItemDetail(folder.Id).Count);
        }

        [Fact]
        public void Folders_CreateRenameDelete_AndRenameFailure()
        {
            // A name that contains quotes and a backslash must come back unchanged, and a root
            // item's ParentId is the server's RootId.
            CloudItemInfo folder = Client.CreateRootItem("Docs \"A\\B\"", "mine");
            Assert.Equal("Docs \"A\\B\"", folder.Name);
            Assert.True(folder.IsFolder);
            Assert.Equal(SkyServer.RootId, folder.ParentId);
            CloudItemInfo sub = Client.CreateItem(folder.Id, "Inner", "");
            Assert.Equal(folder.Id, sub.ParentId);
            Assert.Equal("Papers", Client.UpdateItem(folder.Id, "Papers", "").Name);
            // Renaming to an empty name throws CloudException with Update_Rename_Failed instead of
            // returning an item.
            CloudException ce = Assert.Throws<CloudException>(() => Client.UpdateItem(folder.Id, "", ""));
            Assert.Equal(CloudException.CloudErrorCode.Update_Rename_Failed, ce.GetCloudErrorCode());
            Assert.True(Client.DeleteItem(folder.Id));
            Assert.DoesNotContain(Client.GetAllRootFolders(), i => i.Id == folder.Id || i.Id == sub.Id);
        }

        [Fact]
        public void Transfers_UploadReplaceDownload()
        {
            CloudUpDownloadClientInterface up = _factory.GetCloudUpDownloadClient(_session);
            CloudItemInfo folder = Client.CreateRootItem("Files", "");
            RecordingStatus st = new RecordingStatus();
            // After a 5000-byte upload, the status reports the same id that the call returns and
            // ends its progress at 100.
            string id = up.UploadFileSync(folder.Id, Host.TempFile("report.pdf", 5000), st);
            Assert.Equal(id, st.EndItemId);
            Assert.Equal(100, st.Progress.Last());
            // An empty parent id with the trailing true places the file under RootId.
            string rootId = up.UploadFileSync("", Host.TempFile("root.txt", 20), new RecordingStatus(), true);
            Assert.Equal(SkyServer.RootId, Client.GetItemDetail(rootId).ParentId);

            string replacement = Host.TempFile("new.pdf", 3000);
            // Replacing the content keeps both the item id and the original name.
            Assert.Equal(id, up.UpdataFileContentSync(id, replacement, new RecordingStatus()));
            Assert.Equal("report.pdf", Client.GetItemDetail(id).Name);

            string local = Path.Combine(Path.GetDirectoryName(replacement), "down.pdf");
            File.WriteAllBytes(local, new byte[8000]);                 // an older, longer file is replaced whole
            RecordingStatus down = new RecordingStatus();
            up.DownloadFileSync(id, local, down);
            Assert.Equal(File.ReadAllBytes(replacement), File.ReadAllBytes(local));
            Assert.Equal(id, down.EndItemId);
            Assert.Equal(100, down.Progress.Last());                   // against the item's size, not an unknown length
            // Every progress report falls between 1 and 100.
            Assert.All(down.Progress, p => Assert.InRange(p, 1, 100));

            Assert.True(up.ValidFileTypeIsSupported("a.docx"));
            Assert.False(up.ValidFileTypeIsSupported("a.exe"));
        }

        [Fact]
        public void Resolution_TokenCodeErrorAndUnrelatedAddress()
        {
            SkyDriveCloudOAuthMessageResolution res = new SkyDriveCloudOAuthMessageResolution();
            string redirect = SkyDriveCloudUrlFactory.GetRedirectUrl();
            // A token in the fragment is taken as it stands: Result is true and Token is "tok".
            CloudSessionDataBase token = res.ResolutionLoginUrlMessage(new Uri(redirect + "#access_token=tok&expires_in=3600"));
            Assert.True(token.Result);
            Assert.Equal("tok", token.Token);

            // A code in the query is exchanged with the server, and a code the server does not
            // know makes the resolution throw.
            CloudSessionDataBase exchanged = res.ResolutionLoginUrlMessage(new Uri(redirect + "?code=" + ServerFixture.Server.Tokens.IssueCode("x")));
            Assert.True(exchanged.Result);
            Assert.True(ServerFixture.Server.Tokens.IsValid(exchanged.Token));
            Assert.Throws<CloudException>(() => res.ResolutionLoginUrlMessage(new Uri(redirect + "?code=used-or-unknown")));

            // An error parameter yields a session whose Result is false, while an address outside
            // the redirect URL yields null.
            Assert.False(res.ResolutionLoginUrlMessage(new Uri(redirect + "?error=access_denied")).Result);
            Assert.Null(res.ResolutionLoginUrlMessage(new Uri("http://127.0.0.1/elsewhere")));
        }
    }
}

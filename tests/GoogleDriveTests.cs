/*
 * Tests the Google Drive provider against the shared test server. Each test instance signs in once
 * through SignIn, which downloads the login page, reads the code from its title and exchanges it
 * for a session through the static connect object. From that session the tests build clients that
 * create, list, rename and delete folders, read the user and quota, upload, replace and download
 * files, and refresh an expired token with the refresh token. Logout is checked both in the
 * background and through the dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using CloudCore;
using CloudCore.Data;
using CloudCore.SessionDB;
using GoogleDrive;
using Xunit;
using DriveServer = CloudServer.GoogleDriveService;

namespace Tests
{
    [Collection("CloudServer")]
    public class GoogleDriveTests
    {
        readonly CloudClassFactoryInterface _factory = Host.Load("GoogleDrive");
        /// <summary>
        /// The initializer runs for each test instance, so every test starts with a fresh session.
        /// </summary>
        readonly CloudSessionDataBase _session = SignIn();

        /// <summary>What the login dialog does: read the code from the page title and exchange it.</summary>
        static CloudSessionDataBase SignIn()
        {
            string page = new WebClient().DownloadString(new GoogleDriveCloudUrlFactory().GetLoginUrl("app", "", "drive"));
            // The lazy (.*?) captures up to the first "</title>", for example "4/x" from
            // "<title>Success code=4/x</title>". Without a match, Groups[1].Value is an empty
            // string.
            string code = Regex.Match(page, "<title>Success code=(.*?)</title>").Groups[1].Value;
            return GoogleDriveCloudClassFactory.GetStaticCloudConnect().GetExchangeTokenInfo(code);
        }

        CloudClientInterface Client { get { return _factory.GetCloudClient(_session); } }

        [Fact]
        public void Factory_DescribesTheProvider()
        {
            Assert.Equal("GoogleDriveCloudClassFactory", _factory.GetType().Name);
            CloudInfoManagerInterface info = _factory.GetCloudInfoManager();
            Assert.Equal("Google Drive", info.GetCloudInfo().CloudName);
            info.SetParameter("IDS_LOGIN_ON", "Signing in");
            // A parameter that was set is read back unchanged.
            Assert.Equal("Signing in", info.GetParameter("IDS_LOGIN_ON"));
            // This provider has no share client.
            Assert.Null(_factory.GetCloudShareClient(_session));
        }

        [Fact]
        public void Login_TheDialogReadsTheCodeFromTheTitle_CloseGivesCancel()
        {
            CloudConnectInterface connect = _factory.GetCloudConnect();
            CloudSessionDataBase session = connect.Login(false);
            Assert.False(session.Cancel);
            Assert.True(connect.IsSessionDbValid(session));
            // The exchange also gives a refresh token, which is expected to start with "1/".
            Assert.StartsWith("1/", session.RefreshToken);

            ServerFixture.Server.HoldSignIn = true;
            try
            {
                Host.CloseWhenShown<GoogleDriveCloudLoginDialog>();
                // Closing the dialog while the sign-in is held gives Cancel, here through the
                // login overload with a window handle.
                Assert.True(connect.Login(IntPtr.Zero, true).Cancel);
            }
            finally
            {
                ServerFixture.Server.HoldSignIn = false;
            }
        }

        [Fact]
        public void Logout_RevokesTheToken_AlsoThroughTheDialog()
        {
            CloudConnectInterface connect = _factory.GetCloudConnect();
            Assert.True(connect.Logout(_session));
            Assert.False(connect.IsSessionDbValid(_session));
            CloudSessionDataBase other = SignIn();
            Assert.True(connect.Logout(other, true, IntPtr.Zero));
            Assert.False(connect.IsSessionDbValid(other));
        }

        [Fact]
        public void Session_RefreshWithTheRefreshToken_KeptPerUser()
        {
            CloudConnectInterface connect = _factory.GetCloudConnect();
            // A refresh while the token is still valid returns false; only after the expiry below
            // does it succeed.
            Assert.False(connect.RefreshSessionDb(_session));
            string refresh = _session.RefreshToken;
            ServerFixture.Server.Tokens.Expire(_session.Token);
            Assert.True(connect.RefreshSessionDb(_session));
            Assert.True(connect.IsSessionDbValid(_session));
            // The refresh replaces the access token but keeps the same refresh token.
            Assert.Equal(refresh, _session.RefreshToken);
            connect.AddSessionDb(DriveServer.UserId, _session);
            Assert.Same(_session, connect.GetSessionDb(DriveServer.UserId));
        }

        [Fact]
        public void UserInfo_AndQuotaCountsTheTrashAsUsed()
        {
            Assert.Equal("Drive", Client.GetUserInfo().FirstName);
            CloudUserQuotaInfo quota = Client.GetUserQuotaInfo();
            Assert.Equal(DriveServer.Quota, quota.QuotaTotal);
            Assert.True(quota.QuotaUsed >= 100);      // the 100 bytes in the trash
            // The surplus is total minus used, for example 1000 - 100 = 900.
            Assert.Equal(quota.QuotaTotal - quota.QuotaUsed, quota.QuotaSurplus);
        }

        [Fact]
        public void Browse_SuperRootChildrenFiltersAndTrash()
        {
            CloudItemInfo root = Client.GetSuperRootFolder();
            Assert.Equal(DriveServer.RootId, root.Id);
            Assert.True(Client.IsSuperRootId(DriveServer.RootId));
            CloudItemInfo folder = Client.CreateRootItem("Browse", "");
            CloudItemInfo sub = Client.CreateItem(folder.Id, "Sub", "");
            string fileId = _factory.GetCloudUpDownloadClient(_session).UploadFileSync(folder.Id, Host.TempFile("a.txt", 10), new RecordingStatus());

            Assert.Contains(Client.GetAllRootFolders(), i => i.Id == folder.Id);
            Assert.DoesNotContain(Client.GetAllRootItems(), i => i.Name == "old draft.txt");   // in the trash
            CloudItemInfo[] items = Client.GetAllItems(folder.Id);
            // The two items are the sub-folder and the uploaded file.
            Assert.Equal(2, items.Length);
            Assert.Equal(new[] { sub.Id }, Client.GetAllFolders(folder.Id).Select(i => i.Id));
            // Folders from this provider carry the type ALL, not FOLDER.
            Assert.Equal(CloudItemInfo.CloudItemType.ALL, Client.GetAllFolders(folder.Id)[0].Type);
            CloudItemInfo[] files = Client.GetAllFiles(folder.Id);
            Assert.Equal(new[] { fileId }, files.Select(i => i.Id));
            Assert.Equal(10, files[0].Size);
            Assert.Equal(folder.Id, Client.GetItemDetail(fileId).ParentId);
        }

        [Fact]
        public void Folders_CreateRenameDelete()
        {
            CloudItemInfo folder = Client.CreateRootItem("Work", "notes");
            Assert.True(folder.IsFolder);
            // A root item's parent is the drive's root id, not an empty string.
            Assert.Equal(DriveServer.RootId, folder.ParentId);
            Assert.Equal("Work 2", Client.UpdateItem(folder.Id, "Work 2", "").Name);
            Assert.True(Client.DeleteItem(folder.Id));
            Assert.DoesNotContain(Client.GetAllRootFolders() ?? new CloudItemInfo[0], i => i.Id == folder.Id);
        }

        [Fact]
        public void Transfers_UploadReplaceDownload()
        {
            CloudUpDownloadClientInterface up = _factory.GetCloudUpDownloadClient(_session);
            CloudItemInfo folder = Client.CreateRootItem("Files", "");
            RecordingStatus st = new RecordingStatus();
            string id = up.UploadFileSync(folder.Id, Host.TempFile("data.csv", 2500), st);
            Assert.Equal(id, st.EndItemId);
            Assert.Equal(100, st.Progress.Last());
            Assert.Equal("data.csv", Client.GetItemDetail(id).Name);
            string rootId = up.UploadFileSync("", Host.TempFile("top.txt", 5), new RecordingStatus(), true);
            // An empty parent id with the final argument set to true puts the file under the root
            // id.
            Assert.Equal(DriveServer.RootId, Client.GetItemDetail(rootId).ParentId);

            string replacement = Host.TempFile("v2.csv", 1500);
            // Replacing the content keeps the same item id.
            Assert.Equal(id, up.UpdataFileContentSync(id, replacement, new RecordingStatus()));
            string local = Path.Combine(Path.GetDirectoryName(replacement), "copy.csv");
            RecordingStatus down = new RecordingStatus();
            up.DownloadFileSync(id, local, down);
            // The downloaded bytes must equal the replacement file's bytes, which proves the
            // update took effect.
            Assert.Equal(File.ReadAllBytes(replacement), File.ReadAllBytes(local));
            Assert.Equal(100, down.Progress.Last());

            Assert.True(up.ValidFileTypeIsSupported("sheet.XLSX"));
            Assert.False(up.ValidFileTypeIsSupported("tool.exe"));
        }
    }
}

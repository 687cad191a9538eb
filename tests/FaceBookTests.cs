/*
 * Tests the FaceBook provider against the shared test server, and each test starts with a session
 * signed in through the OAuth message resolution. The tests build clients from that session to
 * cover user info, albums, photos and videos, uploads with their progress, errors and cancel, and
 * sharing with privacy settings and friend lists. Other tests check background logout, session
 * storage per user, how the resolution reads redirect addresses, and what an expired token or an
 * unknown item gives. A second class signs in through the login dialog instead, including a dialog
 * closed while the server holds the sign-in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CloudCore;
using CloudCore.Data;
using CloudCore.SessionDB;
using FaceBook;
using Xunit;

namespace Tests
{
    [Collection("CloudServer")]
    public class FaceBookTests
    {
        readonly CloudClassFactoryInterface _factory = Host.Load("FaceBook");
        readonly CloudSessionDataBase _session;

        /// <summary>
        /// xunit constructs the class once per test, so each test gets its own token, and expiring
        /// or logging out in one test leaves the others untouched.
        /// </summary>
        public FaceBookTests()
        {
            _session = Host.SignIn(new FaceBookCloudUrlFactory().GetLoginUrl("app", "", "user_photos"), new FaceBookCloudOAuthMessageResolution());
        }

        /// <summary>
        /// Builds a new client on each access, always over the same session.
        /// </summary>
        CloudClientInterface Client { get { return _factory.GetCloudClient(_session); } }

        [Fact]
        public void Logout_InBackground_EndsTheSession()
        {
            CloudConnectInterface connect = _factory.GetCloudConnect();
            Assert.True(connect.IsSessionDbValid(_session));
            Assert.True(connect.Logout(_session));
            Assert.False(connect.IsSessionDbValid(_session));
        }

        [Fact]
        public void Session_CheckedButNotRefreshed_KeptPerUser()
        {
            CloudConnectInterface connect = _factory.GetCloudConnect();
            Assert.True(connect.IsSessionDbValid(_session));
            // A token the server does not know is invalid and cannot be refreshed.
            Assert.False(connect.IsSessionDbValid(new CloudSessionDataBase { Token = "forged" }));
            Assert.False(connect.RefreshSessionDb(new CloudSessionDataBase { Token = "forged" }));
            connect.AddSessionDb(CloudServer.FaceBookService.UserId, _session);
            // A second session stored under the same user id does not replace the first: the next
            // line still expects the original instance back.
            connect.AddSessionDb(CloudServer.FaceBookService.UserId, new CloudSessionDataBase());
            Assert.Same(_session, connect.GetSessionDb(CloudServer.FaceBookService.UserId));
            // An id that was never stored gives null.
            Assert.Null(connect.GetSessionDb("other"));
        }

        [Fact]
        public void UserInfoAndQuota()
        {
            CloudUserInfo user = Client.GetUserInfo();
            Assert.Equal(CloudServer.FaceBookService.UserId, user.Id);
            Assert.Equal("Test", user.FirstName);
            // The quota object exists, but its total is expected to be -1.
            Assert.Equal(-1, Client.GetUserQuotaInfo().QuotaTotal);
        }

        [Fact]
        public void Browse_RootAlbumsVideosPhotosAndDetail()
        {
            CloudItemInfo root = Client.GetSuperRootFolder();
            // The super root is named after the signed-in user.
            Assert.Equal("Test User", root.Name);
            Assert.True(Client.IsSuperRootId(root.Id));
            CloudItemInfo album = Client.CreateRootItem("Browse", "d");
            RecordingStatus st = new RecordingStatus();
            _factory.GetCloudUpDownloadClient(_session).UploadFileSync(album.Id, Host.TempFile("b.jpg", 100), st);
            // An empty parent id with the final argument set to true uploads the video to the root
            // instead of into an album.
            _factory.GetCloudUpDownloadClient(_session).UploadFileSync("", Host.TempFile("clip.mp4", 100), new RecordingStatus(), true);

            Assert.Contains(Client.GetAllRootFolders(), a => a.Id == album.Id && a.IsFolder);
            Assert.Contains(Client.GetAllRootItems(), a => a.Id == album.Id);
            Assert.Contains(Client.GetAllRootFiles(), v => v.Name == "clip.mp4");
            CloudItemInfo[] photos = Client.GetAllFiles(album.Id);
            Assert.Equal(new[] { st.EndItemId }, photos.Select(p => p.Id));
            Assert.Equal("b.jpg", photos[0].Name);
            // Photos inside an album are expected to carry an empty ParentId rather than the album
            // id.
            Assert.Equal("", photos[0].ParentId);
            Assert.Single(Client.GetAllItems(album.Id));
            Assert.Equal("Browse", Client.GetItemDetail(album.Id).Name);
            // An album has no sub-folders to list, and the test expects the call to throw.
            Assert.ThrowsAny<Exception>(() => Client.GetAllFolders(album.Id));
        }

        [Fact]
        public void Albums_CreateRenameDelete()
        {
            CloudItemInfo album = Client.CreateRootItem("Holiday", "sea");
            Assert.Equal("Holiday", album.Name);
            Assert.True(album.IsFolder);
            CloudItemInfo renamed = Client.UpdateItem(album.Id, "Summer", "beach");
            Assert.Equal("Summer", renamed.Name);
            Assert.Equal("beach", renamed.Description);
            Assert.True(Client.DeleteItem(album.Id));
            // The ?? guards against a null listing once no album is left.
            Assert.DoesNotContain(Client.GetAllRootFolders() ?? new CloudItemInfo[0], a => a.Id == album.Id);
            // Creating an item inside an album is expected to return null, so albums do not nest.
            Assert.Null(Client.CreateItem(album.Id, "sub", ""));
        }

        [Fact]
        public void Upload_IntoAlbumAndToRoot_ReportsProgressAndEnd()
        {
            CloudUpDownloadClientInterface up = _factory.GetCloudUpDownloadClient(_session);
            CloudItemInfo album = Client.CreateRootItem("Uploads", "");
            RecordingStatus st = new RecordingStatus();
            up.UploadFileSync(album.Id, Host.TempFile("cat.png", 3000), st);
            // The last progress report for the 3000-byte file must be 100.
            Assert.Equal(100, st.Progress.Last());
            Assert.Contains(Client.GetAllFiles(album.Id), p => p.Id == st.EndItemId);

            RecordingStatus rootSt = new RecordingStatus();
            up.UploadFileSync("", Host.TempFile("dog.jpg", 10), rootSt, true);
            Assert.NotNull(rootSt.EndItemId);
            Assert.Equal("dog.jpg", Client.GetItemDetail(rootSt.EndItemId).Name);

            // Extensions are matched without regard to case, and both photo and video types are
            // accepted.
            Assert.True(up.ValidFileTypeIsSupported("a.JPG"));
            Assert.True(up.ValidFileTypeIsSupported("a.mov"));
            Assert.False(up.ValidFileTypeIsSupported("notes.txt"));
        }

        [Fact]
        public void Upload_Errors_MissingFileAndCancel()
        {
            CloudUpDownloadClientInterface up = _factory.GetCloudUpDownloadClient(_session);
            CloudItemInfo album = Client.CreateRootItem("Errors", "");
            RecordingStatus st = new RecordingStatus();
            CloudException ce = Assert.Throws<CloudException>(() => up.UploadFileSync(album.Id, "/nonexistent/x.jpg", st));
            Assert.Equal(CloudException.CloudErrorCode.CLOUD_LOCALFILE_ERROR, ce.GetCloudErrorCode());
            // The failure also reaches the status object, as the same exception instance that was
            // thrown.
            Assert.Same(ce, st.Err);

            // Cancels the task from inside the first progress callback, so the 65,536-byte upload
            // must stop after exactly one report and produce no item id.
            RecordingStatus cancel = new RecordingStatus { OnProgress = s => up.CancelTask(s.TaskId) };
            up.UploadFileSync(album.Id, Host.TempFile("big.jpg", 64 * 1024), cancel);
            Assert.True(cancel.Cancelled);
            Assert.Null(cancel.EndItemId);
            Assert.Single(cancel.Progress);
        }

        [Fact]
        public void Share_AlbumWithPrivacyAndFriendLists()
        {
            CloudShareClientInterface share = _factory.GetCloudShareClient(_session);
            // The provider offers five privacy choices.
            Assert.Equal(5, share.GetAllPrivacyInfo().Length);
            CloudFriendListInfo[] lists = share.GetAllFriendListInfo();
            Assert.Equal(new[] { "5001", "5002" }, lists.Select(l => l.Id));

            CloudPrivacyInfo friends = share.GetAllPrivacyInfo().First(p => p.Privacy == CloudItemPrivacyType.ALL_FRIENDS);
            CloudItemInfo open = share.CreateShareRootItem("Friends album", "", friends);
            Assert.Equal(CloudItemPrivacyType.ALL_FRIENDS, share.GetItemPrivacyInfo(open.Id).Privacy);

            CloudPrivacyInfo custom = share.GetAllPrivacyInfo().First(p => p.IdString == "CUSTOM");
            // Skip(1) keeps only the second friend list, so the custom album must allow exactly
            // the list named "Family".
            CloudItemInfo some = share.CreateShareRootItem("Family album", "", custom, lists.Skip(1).ToList());
            CloudFriendListInfo[] allowed = share.GetItemFriendListInfo(some.Id);
            Assert.Equal("Family", allowed.Single().Name);
            Assert.Equal("Family album", Client.GetItemDetail(some.Id).Name);
        }

        [Fact]
        public void Resolution_TokenErrorAndUnrelatedAddress()
        {
            FaceBookCloudOAuthMessageResolution res = new FaceBookCloudOAuthMessageResolution();
            string redirect = FaceBookCloudUrlFactory.GetRedirectUrl();
            // Facebook returns the token in the fragment, for example "abc" from
            // "#access_token=abc&expires_in=5".
            CloudSessionDataBase ok = res.ResolutionLoginUrlMessage(new Uri(redirect + "#access_token=abc&expires_in=5"));
            Assert.True(ok.Result);
            Assert.Equal("abc", ok.Token);
            // An error query on the redirect address gives a session with Result false, not null.
            CloudSessionDataBase denied = res.ResolutionLoginUrlMessage(new Uri(redirect + "?error_reason=user_denied&error=access_denied"));
            Assert.False(denied.Result);
            // Only the redirect address is handled, so another address gives null even with a
            // token.
            Assert.Null(res.ResolutionLoginUrlMessage(new Uri("http://127.0.0.1/other?access_token=abc")));
        }

        [Fact]
        public void Errors_ExpiredTokenAndUnknownItem()
        {
            // This first call has to succeed, which shows the token worked before it was expired.
            CloudItemInfo[] before = Client.GetAllRootFolders();
            ServerFixture.Server.Tokens.Expire(_session.Token);
            CloudException expired = Assert.Throws<CloudException>(() => Client.GetAllRootFolders());
            Assert.Equal(CloudException.CloudErrorCode.CLOUD_PROTOCOL_401, expired.GetCloudErrorCode());
            // Task.Wait wraps the CloudException in an AggregateException, and the 20-second bound
            // keeps the test from hanging; if the wait times out, no exception is thrown and the
            // assertion fails.
            AggregateException detail = Assert.Throws<AggregateException>(() => System.Threading.Tasks.Task.Run(() => Client.GetItemDetail("999999")).Wait(20000));
            Assert.Equal(CloudException.CloudErrorCode.CLOUD_PROTOCOL_401, ((CloudException)detail.InnerException).GetCloudErrorCode());

            CloudSessionDataBase fresh = Host.SignIn(new FaceBookCloudUrlFactory().GetLoginUrl("app", "", ""), new FaceBookCloudOAuthMessageResolution());
            CloudException missing = Assert.Throws<CloudException>(() => Host.Load("FaceBook").GetCloudClient(fresh).GetItemDetail("999999"));
            // With a working token, an unknown item id gives ConnectionInvalidRedirect instead of
            // 401.
            Assert.Equal(CloudException.CloudErrorCode.ConnectionInvalidRedirect, missing.GetCloudErrorCode());
        }
    }
}

namespace Tests
{
    /// <summary>
    /// Has no shared session, because each test signs in through the login dialog itself.
    /// </summary>
    [Collection("CloudServer")]
    public class FaceBookSignInTests
    {
        [Fact]
        public void Login_InTheDialog_OnThisThreadAndOnItsOwn()
        {
            CloudConnectInterface connect = Host.Load("FaceBook").GetCloudConnect();
            CloudSessionDataBase session = connect.Login(false);
            Assert.False(session.Cancel);
            Assert.True(ServerFixture.Server.Tokens.IsValid(session.Token));

            CloudSessionDataBase threaded = connect.Login(IntPtr.Zero, true);
            Assert.False(threaded.Cancel);
            // The second login, made on its own thread, gets a different token.
            Assert.NotEqual(session.Token, threaded.Token);
            Assert.True(connect.IsSessionDbValid(threaded));
        }

        [Fact]
        public void Login_ClosedDialog_GivesCancel_LogoutDialogSignsOut()
        {
            CloudConnectInterface connect = Host.Load("FaceBook").GetCloudConnect();
            // Set in try/finally so that later tests sign in normally even if the assertion fails.
            ServerFixture.Server.HoldSignIn = true;
            try
            {
                Host.CloseWhenShown<FaceBookCloudLoginDialog>();
                // The dialog is closed while the sign-in is held, and the login must report
                // Cancel.
                Assert.True(connect.Login(false).Cancel);
            }
            finally
            {
                ServerFixture.Server.HoldSignIn = false;
            }

            CloudSessionDataBase session = connect.Login(false);
            Assert.True(connect.Logout(session, true, IntPtr.Zero));
            Assert.False(ServerFixture.Server.Tokens.IsValid(session.Token));
        }
    }
}

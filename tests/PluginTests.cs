/*
 * Loads provider plugins by DLL path through CloudFactory and checks which factory type each one
 * yields and what its info manager reports. Other tests drive the DropBox login dialog with a
 * fixed resolution whose answer is set in advance. Parser tests feed the FaceBook and SkyDrive
 * result parsers hand-written JSON and check how items, names, edit flags, friend lists and
 * privacy come out.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CloudCore;
using CloudCore.Data;
using CloudCore.Impl;
using CloudCore.SessionDB;
using DropBox;
using FaceBook;
using SkyDrive;
using Xunit;

namespace Tests
{
    [Collection("CloudServer")]
    public class PluginTests
    {
        public static string Dll(string name)
        {
            // Resolves the plugin next to the test assembly, for example "FaceBook" gives "<base
            // directory>/FaceBook.dll".
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".dll");
        }

        [Fact]
        public void Factory_LoadsFaceBookAndSkyDrive_DropBoxHasNone()
        {
            CloudClassFactoryInterface fb = CloudFactory.GetCloudClassFactory(Dll("FaceBook"));
            Assert.Equal("FaceBookCloudClassFactory", fb.GetType().Name);
            CloudClassFactoryInterface sky = CloudFactory.GetCloudClassFactory(Dll("SkyDrive"));
            // SkyDrive gives the generic CloudCore factory, not a type of its own, and DropBox
            // gives null.
            Assert.Equal("CloudCore.CloudClassFactory", sky.GetType().FullName);
            Assert.Null(CloudFactory.GetCloudClassFactory(Dll("DropBox")));
        }

        [Fact]
        public void InfoManagers_DescribeProviderAndKeepParameters()
        {
            CloudInfoManagerInterface fb = CloudFactory.GetCloudClassFactory(Dll("FaceBook")).GetCloudInfoManager();
            CloudInfoManagerInterface sky = CloudFactory.GetCloudClassFactory(Dll("SkyDrive")).GetCloudInfoManager();
            Assert.Equal("Facebook", fb.GetCloudInfo().CloudName);
            Assert.True(fb.GetCloudInfo().IsShared);
            Assert.Contains("JPG", fb.GetCloudInfo().SupportedType);
            Assert.Equal("OneDrive", sky.GetCloudInfo().CloudName);
            Assert.NotEqual(fb.GetCloudInfo().CloudType, sky.GetCloudInfo().CloudType);

            fb.SetParameter("IDS_LOGIN_ON", "a");
            fb.SetParameter("IDS_LOGIN_ON", "b");
            // A second SetParameter on the same key overwrites the first.
            Assert.Equal("b", fb.GetParameter("IDS_LOGIN_ON"));
            // A missing key gives an empty string, not null.
            Assert.Equal("", fb.GetParameter("missing"));

            // GetCurrentInstance returns the same object on every call.
            Assert.Same(DropBoxCloudInfoManager.GetCurrentInstance(), DropBoxCloudInfoManager.GetCurrentInstance());
        }

        class FixedResolution : CloudOAuthMessageResolutionInterface
        {
            /// <summary>
            /// When null, the resolution returns null, as for an address it does not handle;
            /// otherwise it returns a session with this Result and the token "t".
            /// </summary>
            public bool? Result;
            /// <summary>
            /// Records the address the dialog passed in, so the test can check that it was the
            /// redirect address.
            /// </summary>
            public Uri Asked;
            public CloudSessionDataBase ResolutionLoginUrlMessage(Uri uriV)
            {
                Asked = uriV;
                return Result == null ? null : new CloudSessionDataBase { Result = Result.Value, Token = "t" };
            }
            public bool ResolutionLogoutUrlMessage(Uri uriV) { return true; }
            public bool ResolutionValidSessionDbResult(string resultDataV) { return false; }
            public CloudSessionDataBase ResolutionSessionInfo(string resultDataV) { return null; }
        }

        [Fact]
        public void DropBoxDialog_ClosesOnTheResolutionsAnswer_OrOnCancel()
        {
            FixedResolution ok = new FixedResolution { Result = true };
            DropBoxCloudLoginDialog dlg = new DropBoxCloudLoginDialog("/bin/true", ok);
            Assert.Equal(DialogResult.OK, dlg.ShowDialog());
            Assert.Equal("t", dlg.GetSessionDB().Token);
            Assert.Equal(new Uri(DropBoxCloudUrlFactory.GetRedirectUrl()), ok.Asked);

            // A resolution answering false closes the dialog with DialogResult.No.
            Assert.Equal(DialogResult.No, new DropBoxCloudLoginDialog("/bin/true", new FixedResolution { Result = false }).ShowDialog());

            DropBoxCloudLoginDialog waiting = new DropBoxCloudLoginDialog("/bin/true", new FixedResolution());
            // This resolution never answers, so the dialog waits until Controls.Find, searching
            // nested controls, finds the cancel button and clicks it once the dialog is shown.
            waiting.Shown += (s, e) => ((Button)waiting.Controls.Find("cancelBtn", true)[0]).PerformClick();
            Assert.Equal(DialogResult.Cancel, waiting.ShowDialog());
        }

        [Fact]
        public void FaceBookParser_ConvertsAlbumsPhotosVideosFriendListsAndPrivacy()
        {
            FaceBookCloudResultDataParse parse = new FaceBookCloudResultDataParse();
            CloudItemInfo[] albums = parse.GetParseAllRootFoldersInfo(
                "{\"data\":[{\"id\":\"a1\",\"name\":\"Trip\",\"privacy\":\"everyone\",\"count\":\"2\",\"can_upload\":\"true\"},"
                + "{\"id\":\"a2\",\"name\":\"Wall\",\"privacy\":\"custom\",\"count\":\"0\",\"can_upload\":\"false\"}]}");
            Assert.Equal(2, albums.Length);
            Assert.True(albums[0].IsFolder);
            Assert.Equal(CloudItemInfo.CloudItemType.FOLDER, albums[0].Type);
            Assert.Equal("", albums[0].ParentId);
            // The first album's can_upload is "true", and the test expects the create-folder bit
            // to be set; the second album's is "false", so the bit is clear.
            Assert.NotEqual(0, albums[0].EditType & CloudItemInfo.IS_CAN_CREATEFOLDER);
            Assert.Equal(0, albums[1].EditType & CloudItemInfo.IS_CAN_CREATEFOLDER);

            CloudItemInfo photo = parse.GetParseItemInfo("{\"id\":\"p1\",\"source\":\"http://s/p1\"}");
            // A photo without a name is named from its id plus ".jpg".
            Assert.Equal("p1.jpg", photo.Name);
            Assert.False(photo.IsFolder);
            CloudItemInfo video = parse.GetParseItemInfo("{\"id\":\"v1\",\"name\":\"Run\",\"embed_html\":\"<iframe/>\"}");
            // A video's name gets ".mp4" appended, and its embed_html becomes the Link.
            Assert.Equal("Run.mp4", video.Name);
            Assert.Equal("<iframe/>", video.Link);

            // The result is discarded, but the parse now has user id 42. The call after it must
            // keep only "7_2", dropping "42_1", whose id starts with that user id, and the entry
            // with an empty id.
            parse.GetParseUserInfo("{\"id\":\"42\",\"name\":\"Ann\"}");
            CloudFriendListInfo[] lists = parse.GetParseAllFriendListInfo(
                "{\"data\":[{\"id\":\"42_1\",\"name\":\"mine\"},{\"id\":\"7_2\",\"name\":\"Close\"},{\"id\":\"\",\"name\":\"x\"}]}");
            Assert.Equal(new[] { "7_2" }, lists.Select(l => l.Id));

            Assert.Equal(CloudItemPrivacyType.FRIENDS_OF_FRIENDS,
                parse.GetParseItemPrivacyInfo("a1", "{\"data\":[{\"value\":\"friends-of-friends\"}]}").Privacy);
            // CUSTOM with friends set to ALL_FRIENDS maps to ALL_FRIENDS, while SOME_FRIENDS on
            // the next line gives null.
            Assert.Equal(CloudItemPrivacyType.ALL_FRIENDS,
                parse.GetParseItemPrivacyInfo("a1", "{\"data\":[{\"value\":\"CUSTOM\",\"friends\":\"ALL_FRIENDS\"}]}").Privacy);
            Assert.Null(parse.GetParseItemPrivacyInfo("a1", "{\"data\":[{\"value\":\"CUSTOM\",\"friends\":\"SOME_FRIENDS\"}]}"));
            CloudFriendListInfo[] allowed = parse.GetParseItemFriendListInfo("a1",
                "{\"data\":[{\"value\":\"CUSTOM\",\"allow\":\"11,22\",\"description\":\"Ann,Bob\"}]}");
            // Allowed ids and names are paired by position, so id 22 pairs with "Bob".
            Assert.Equal("Bob", allowed[1].Name);
        }

        [Fact]
        public void SkyDriveParser_FiltersFoldersAndFilesWithTheirCounts()
        {
            SkyDriveCloudResultDataParse parse = new SkyDriveCloudResultDataParse();
            string listing = "{\"data\":[{\"id\":\"folder.1\",\"type\":\"folder\",\"count\":\"3\",\"parent_id\":\"root\"},"
                + "{\"id\":\"file.1\",\"type\":\"file\",\"size\":\"12\",\"parent_id\":\"root\"},"
                + "{\"id\":\"album.1\",\"type\":\"album\",\"count\":\"0\"},{\"id\":\"photo.1\",\"type\":\"photo\",\"size\":\"5\"}]}";
            CloudItemInfo[] folders = parse.GetParseAllFoldersInfo("root", listing);
            // Folders and albums both count as folders, and files and photos as files, in listing
            // order.
            Assert.Equal(new[] { "folder.1", "album.1" }, folders.Select(f => f.Id));
            Assert.Equal(3, folders[0].Count);
            Assert.Equal(CloudItemInfo.CloudItemType.ALBUM, folders[1].Type);
            // The flag is set on the folder that has a root parent_id and clear on the album,
            // which has no parent_id.
            Assert.NotEqual(0, folders[0].EditType & CloudItemInfo.IS_SUB_ITEM);
            Assert.Equal(0, folders[1].EditType & CloudItemInfo.IS_SUB_ITEM);

            CloudItemInfo[] files = parse.GetParseAllFilesInfo("root", listing);
            Assert.Equal(new[] { "file.1", "photo.1" }, files.Select(f => f.Id));
            Assert.Equal(12, files[0].Size);
            Assert.Equal(4, parse.GetParseAllItemsInfo("root", listing).Length);
            // A listing with no files gives null, not an empty array.
            Assert.Null(parse.GetParseAllFilesInfo("root", "{\"data\":[{\"id\":\"f\",\"type\":\"folder\"}]}"));
        }
    }
}

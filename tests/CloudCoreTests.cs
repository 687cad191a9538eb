/*
 * Unit tests that call the CloudCore library directly, with no server. Each test builds its own
 * inputs, often in a fresh folder from NewTempDir, then calls one area and asserts the results it
 * expects. The areas are plug-in loading, the session store, the ini reader, the item cache,
 * logging, web error mapping, URL building, stream copying and file-type filtering. Some tests
 * change settings for the whole process: the TEMP variable and the session store's file, and the
 * console writer and current log, which DefaultLog_WritesToConsole puts back in its finally block.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using CloudCore;
using CloudCore.Data;
using CloudCore.Impl;
using CloudCore.Log;
using CloudCore.SessionDB;
using CloudCore.Util;
using Xunit;

namespace Tests
{
    public class CloudCoreTests
    {
        /// <summary>
        /// Each call gives a new, empty folder with a random name under the system temp path, so
        /// one test's files never meet another's; the folders are left in place afterward.
        /// </summary>
        static string NewTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cloudcore-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void Factory_MissingDll_GivesFileNotFound()
        {
            // The folder was just created empty, so the DLL surely does not exist; the factory is
            // expected to throw a CloudException with CLOUD_DLL_FILENOTFOUND rather than a plain
            // file exception.
            string path = Path.Combine(NewTempDir(), "NoSuchProvider.dll");
            CloudException ce = Assert.Throws<CloudException>(() => CloudFactory.GetCloudClassFactory(path));
            Assert.Equal(CloudException.CloudErrorCode.CLOUD_DLL_FILENOTFOUND, ce.GetCloudErrorCode());
        }

        [Fact]
        public void SessionDb_SurvivesANewStore_UpdateDeleteAndDefault()
        {
            // SetEnvironmentVariable with no target changes TEMP for the whole test process, not
            // only for this test.
            Environment.SetEnvironmentVariable("TEMP", NewTempDir());
            string file = Path.Combine(NewTempDir(), "CloudInfo.ini");
            CloudSessionDBManager.InitCloudSessionDBInfo(file);

            // The token holds & and =, so the stored form must escape them; the read-back below
            // expects the token unchanged.
            CloudSessionDataBase session = new CloudSessionDataBase { AppKey = "key", Token = "tok&=1", RefreshToken = "ref" };
            session.AddParameter("user_id", "u1");
            CloudSessionDBManager.AddSessionDB("SkyDrive", "u1", session);

            // another store over the same file, as a new process would open it
            string stored = new CloudSessionDBPropertiesInfo(file).GetCloudSessionDBValue("SkyDrive", "u1");
            // The session is rebuilt from the raw stored string, so these asserts check the
            // serialized form and not an object kept in memory.
            CloudSessionDataBase back = CloudSessionDataBase.InitCloudSessionDataBase(stored);
            Assert.Equal("tok&=1", back.Token);
            Assert.Equal("ref", back.RefreshToken);
            Assert.Equal("key", back.AppKey);
            Assert.Equal("u1", back.GetParameter("user_id"));

            session.Token = "tok2";
            CloudSessionDBManager.UpdateSessionDB("SkyDrive", "u1", session);
            Assert.Equal("tok2", CloudSessionDBManager.GetSessionDB("SkyDrive", "u1").Token);
            // After the update, the default SkyDrive session is expected to be the updated u1
            // entry, while a provider with no entries gives null.
            Assert.Equal("tok2", CloudSessionDBManager.GetDefaultSessionDB("SkyDrive").Token);
            Assert.Null(CloudSessionDBManager.GetDefaultSessionDB("FaceBook"));

            CloudSessionDBManager.DeleteSessionDB("SkyDrive", "u1");
            Assert.Null(CloudSessionDBManager.GetSessionDB("SkyDrive", "u1"));
        }

        [Fact]
        public void Properties_LoadAndSave_SectionsDefaultSectionAndComments()
        {
            string file = Path.Combine(NewTempDir(), "a.ini");
            // The lines cover a whole-line ; comment, a trailing # comment on a default-section
            // key, a value holding =, a value holding ; that must be kept, a line with an empty
            // key, and spaces around = that are expected to be trimmed.
            File.WriteAllLines(file, new[] {
                "; a comment line", "top=1 # trailing comment", "[Sec]", "a=b=c", "semi=x;cut", "=dropped", "[Other]", "k=v", "sp = v w" });
            CloudPropertiesInfo props = CloudPropertiesInfo.OpenRead(file);
            Assert.Equal("1", props.GetDefaultPropertiesValue("top"));
            Assert.Equal("b=c", props.GetPropertiesValue("Sec", "a"));
            Assert.Equal("x;cut", props.GetPropertiesValue("Sec", "semi"));
            Assert.Equal("v w", props.GetPropertiesValue("Other", "sp"));
            // Sec ends up with only a and semi, because the =dropped line adds no key.
            Assert.Equal(2, props.GetAllSubProperties("Sec").Count);

            props.AddPropertiesValue("Other", "n", "m");
            props.RemoveDefaultProperties("top");
            // Save rewrites the same file. Reopening it checks that the added key, the untouched
            // key and the ; inside a value survive, and that the removed default key is gone.
            props.Save();
            CloudPropertiesInfo again = CloudPropertiesInfo.OpenRead(file);
            Assert.Equal("m", again.GetPropertiesValue("Other", "n"));
            Assert.Equal("v", again.GetPropertiesValue("Other", "k"));
            Assert.Null(again.GetDefaultPropertiesValue("top"));
            Assert.Equal("x;cut", again.GetPropertiesValue("Sec", "semi"));
            // The target treats the ini file as a folder, so the directory cannot exist and saving
            // must fail; any IOException subtype, such as DirectoryNotFoundException, passes.
            Assert.ThrowsAny<IOException>(() => again.Save(Path.Combine(file, "missing", "b.ini")));
        }

        static CloudItemInfo Item(string id, string parentId, bool isFolder)
        {
            // Count and FileCount start at -1, which these tests treat as not loaded yet.
            return new CloudItemInfo { Id = id, ParentId = parentId, IsFolder = isFolder, Count = -1, FileCount = -1 };
        }

        [Fact]
        public void DataManager_ChildFlagsDeleteAndAncestry()
        {
            CloudDataManager cdm = new CloudDataManager(new CloudUserInfo());
            CloudItemInfo root = Item("r", "", true);
            cdm.AddItemInfo(root, false);
            // Builds the tree r > f1 > g > x, where x is a file, plus r > s as a second folder
            // under the root.
            cdm.AddItemColl(new[] { Item("f1", "r", true), Item("g", "f1", true), Item("x", "g", false), Item("s", "r", true) });
            Assert.Equal(1, root.Count);

            CloudItemInfo[] children;
            Assert.True(cdm.GetItemByParentId("r", true, out children));
            Assert.Equal(2, children.Length);
            Assert.False(cdm.GetItemByParentId("r", false, out children));   // files not loaded yet

            // Expected values: -2 when the first id sits two levels below the second (x under g
            // under f1); 1 when the first is the direct parent of the second; 3 for items on
            // separate branches (s and g); -3 when an id is not cached.
            Assert.Equal(-2, cdm.CompareItemId("x", "f1"));
            Assert.Equal(1, cdm.CompareItemId("f1", "g"));
            Assert.Equal(3, cdm.CompareItemId("s", "g"));
            Assert.Equal(-3, cdm.CompareItemId("s", "unknown"));

            // replacing a folder drops its cached children
            cdm.AddItemInfo(Item("f1", "r", true), true);
            // x sat two levels below f1 (f1 > g > x), so replacing f1 drops its deeper descendants
            // too, not only its direct children.
            Assert.Null(cdm.GetItemInfo("x"));

            Assert.True(cdm.DeleteItemInfo("f1", true));
            Assert.Equal(1, root.Count);
            Assert.True(cdm.DeleteItemInfo("s", true));
            Assert.Equal(0, root.Count);
            // With every folder child deleted, r's folder list still counts as loaded and is
            // simply empty.
            Assert.True(cdm.GetItemByParentId("r", true, out children));

            // RefreshItemByPatenrId puts r back to not loaded: Count returns to -1 and the folder
            // lookup fails.
            cdm.RefreshItemByPatenrId("r");
            Assert.Equal(-1, root.Count);
            Assert.False(cdm.GetItemByParentId("r", true, out children));
        }

        [Fact]
        public void DefaultLog_WritesToConsole()
        {
            // Console.Out is swapped for a StringWriter to capture what the log prints. The
            // finally block restores it and clears the current log, so later tests do not write
            // into this writer.
            TextWriter old = Console.Out;
            StringWriter sw = new StringWriter();
            Console.SetOut(sw);
            try
            {
                CloudLogFactory.SetCurrentCloudLog(CloudLogFactory.GetDefaultCloudLog());
                CloudLogFactory.PrintLogMessage("hello log");
            }
            finally
            {
                Console.SetOut(old);
                CloudLogFactory.SetCurrentCloudLog(null);
            }
            // The message is expected right after a closing bracket, which ends whatever prefix
            // the default log writes.
            Assert.Contains("]hello log", sw.ToString());
        }

        [Fact]
        public void ParseWebException_MapsStatusAndHttpCode()
        {
            // Each WebException is built from a message and a status only, with no response
            // attached, so for ProtocolError the code must come from the message text. 401 and 404
            // get their own codes, any other status such as 409 gives CLOUD_PROTOCOL_ERROR, and an
            // unmapped status such as Pending gives CLOUD_UNKNOW.
            Func<string, WebExceptionStatus, CloudException.CloudErrorCode> map =
                (msg, st) => CloudException.GetParseWebException(new WebException(msg, st)).GetCloudErrorCode();
            Assert.Equal(CloudException.CloudErrorCode.CLOUD_NET, map("x", WebExceptionStatus.ConnectFailure));
            Assert.Equal(CloudException.CloudErrorCode.CLOUD_TIMEOUT, map("x", WebExceptionStatus.Timeout));
            Assert.Equal(CloudException.CloudErrorCode.CLOUD_PROTOCOL_401, map("(401) Unauthorized", WebExceptionStatus.ProtocolError));
            Assert.Equal(CloudException.CloudErrorCode.CLOUD_PROTOCOL_404, map("(404) Not Found", WebExceptionStatus.ProtocolError));
            Assert.Equal(CloudException.CloudErrorCode.CLOUD_PROTOCOL_ERROR, map("(409) Conflict", WebExceptionStatus.ProtocolError));
            Assert.Equal(CloudException.CloudErrorCode.CLOUD_UNKNOW, map("x", WebExceptionStatus.Pending));
        }

        [Fact]
        public void UrlData_BuildsUrlBodyAndReadsParameters()
        {
            // RequestUrl already has a query and RequestData already has a field, so added
            // parameters are expected to join both with &.
            CloudUrlData cud = new CloudUrlData { RequestUrl = "http://h/p?x=1", RequestData = "d=0" };
            cud.AddParameter("a b", "x&y");
            cud.AddParameter("raw", "a&b", CloudUrlParameter.ParameterType.URLPARA);
            cud.AddParameter("name", "n 1", CloudUrlParameter.ParameterType.REQUESTBODY, true);
            cud.AddParameter("Authorization", "t", CloudUrlParameter.ParameterType.HTTPHEAD);
            // Default parameters go to the URL encoded (a b becomes a+b, & becomes %26); URLPARA
            // values go unencoded; the REQUESTBODY one is encoded into RequestData; the HTTPHEAD
            // one appears in neither.
            Assert.Equal("http://h/p?x=1&a+b=x%26y&raw=a&b", cud.RequestUrl);
            Assert.Equal("d=0&name=n+1", cud.RequestData);

            // When the URL has a fragment, only the fragment's parameters are read and the query's
            // code is left out; with neither query nor fragment the result is null.
            Dictionary<string, string> pars = CloudUrlData.GetUrlParameters("http://h/cb?code=c1#access_token=t1&expires_in=5");
            Assert.Equal("t1", pars["access_token"]);
            Assert.False(pars.ContainsKey("code"));
            Assert.Equal("c1", CloudUrlData.GetUrlParameters("http://h/cb?code=c1")["code"]);
            Assert.Null(CloudUrlData.GetUrlParameters("http://h/cb"));
        }

        [Fact]
        public void FileStreamHandle_CopiesReportsProgressAndCancels()
        {
            // With 4096 bytes, the expected progress of 25, 50, 75 and 100, and the 1024 bytes
            // left after a cancel in the first callback, fit a copy done in 1024-byte blocks.
            byte[] data = new byte[4096];
            new Random(1).NextBytes(data);
            MemoryStream outS = new MemoryStream();
            RecordingStatus st = new RecordingStatus();
            Assert.True(new CloudFileStreamHandle().CopyStream("t", new MemoryStream(data), outS, st, data.Length));
            Assert.Equal(data, outS.ToArray());
            Assert.Equal(new List<int> { 25, 50, 75, 100 }, st.Progress);

            CloudFileStreamHandle handle = new CloudFileStreamHandle();
            outS = new MemoryStream();
            // Cancel runs inside the first progress report. CopyStream still returns true and sets
            // CopyCancel, and only the block already written stays in the output.
            st = new RecordingStatus { OnProgress = r => handle.Cancel() };
            Assert.True(handle.CopyStream("t", new MemoryStream(data), outS, st, data.Length));
            Assert.True(handle.CopyCancel);
            Assert.Equal(1024, outS.Length);

            // Writing to a closed MemoryStream throws ObjectDisposedException; CopyStream is
            // expected to record an error on the status object and throw a CloudException in its
            // place.
            MemoryStream closed = new MemoryStream();
            closed.Close();
            st = new RecordingStatus();
            Assert.Throws<CloudException>(() => new CloudFileStreamHandle().CopyStream("t", new MemoryStream(data), closed, st, data.Length));
            Assert.NotNull(st.Err);
        }

        [Fact]
        public void UpDownloadClient_FileTypeFilter()
        {
            CloudUpDownloadClient client = new CloudUpDownloadClient(new CloudSessionDataBase(), null);
            Assert.False(client.ValidFileTypeIsSupported("a.jpg"));     // no filter set rejects all
            // The filter is split on spaces, so the double space is harmless. Matching is expected
            // to ignore case and use the last extension only, so a.tar.png passes, while a bare
            // jpg with no dot and a. with nothing after the dot both fail.
            client.SetSupportedFileType("jpg  png");
            Assert.True(client.ValidFileTypeIsSupported("photo.JPG"));
            Assert.True(client.ValidFileTypeIsSupported("a.tar.png"));
            Assert.False(client.ValidFileTypeIsSupported("a.gif"));
            Assert.False(client.ValidFileTypeIsSupported("jpg"));
            Assert.False(client.ValidFileTypeIsSupported("a."));
        }
    }
}

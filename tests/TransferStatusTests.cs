/*
 * Drives transfers the way a native waiter would. Run gives CCloudUpDownloadStatus a raw event
 * handle and a progress callback, starts the transfer on a new thread, and blocks until the status
 * object signals the event. The tests then read the load result, the cancel flag and the message.
 * Each instance signs in its own session with an empty scope.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CloudCore;
using CloudCore.Data;
using CloudCore.SessionDB;
using SkyDrive;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A native waiter: it hands CCloudUpDownloadStatus an event handle and waits on it while the
    /// transfer runs on another thread.
    /// </summary>
    [Collection("CloudServer")]
    public unsafe class TransferStatusTests
    {
        readonly CloudClassFactoryInterface _factory = Host.Load("SkyDrive");
        readonly CloudSessionDataBase _session = Host.SignIn(new SkyDriveCloudUrlFactory().GetLoginUrl("app", "", ""), new SkyDriveCloudOAuthMessageResolution());
        readonly List<int> _progress = new List<int>();

        CCloudUpDownloadStatus Run(Action<CCloudUpDownloadStatus> transferV, CCloudUpDownloadStatus.LoadCallBack callBackV = null)
        {
            CCloudUpDownloadStatus status = new CCloudUpDownloadStatus(_factory.GetCloudUpDownloadClient(_session));
            ManualResetEvent done = new ManualResetEvent(false);
            // The raw handle stays open because done is still used by the WaitOne call below.
            status.SetWaiteEvent(done.SafeWaitHandle.DangerousGetHandle().ToPointer());
            // The default callback appends each percentage to _progress, a list shared by every
            // Run in the test.
            status.SetCallBack(callBackV ?? ((p, arg) => _progress.Add(p)), null);
            // CloudException is swallowed so that only the status object reports the outcome; if
            // the event is never set, the 20-second wait fails the test.
            new Thread(() => { try { transferV(status); } catch (CloudException) { } }).Start();
            Assert.True(done.WaitOne(20000), "the waiter's event was not signalled");
            return status;
        }

        [Fact]
        public void UploadAndDownload_SignalTheWaiter_WithResultAndProgress()
        {
            CloudUpDownloadClientInterface client = _factory.GetCloudUpDownloadClient(_session);
            CloudItemInfo folder = _factory.GetCloudClient(_session).CreateRootItem("Waiter", "");
            string path = Host.TempFile("w.txt", 4096);
            CCloudUpDownloadStatus up = Run(s => client.UploadFileSync(folder.Id, path, s));
            Assert.True(up.GetLoadResult());
            Assert.False(up.GetIsCancel());
            // After an upload the message holds the new item's id, and after a download it holds
            // the downloaded item's id.
            string id = up.GetMessage();
            Assert.Equal("w.txt", _factory.GetCloudClient(_session).GetItemDetail(id).Name);
            Assert.Equal(new[] { 25, 50, 75, 100 }, _progress);

            string local = path + ".down";
            CCloudUpDownloadStatus down = Run(s => client.DownloadFileSync(id, local, s));
            Assert.True(down.GetLoadResult());
            Assert.Equal(id, down.GetMessage());
            Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(local));
        }

        [Fact]
        public void MissingFile_SignalsWithNoResult_CancelSignalsCancel()
        {
            CloudUpDownloadClientInterface client = _factory.GetCloudUpDownloadClient(_session);
            // A missing local file still signals the waiter, with a false result and a null
            // message.
            CCloudUpDownloadStatus failed = Run(s => client.UploadFileSync("folder.root", "/nonexistent/file.txt", s));
            Assert.False(failed.GetLoadResult());
            Assert.False(failed.GetIsCancel());
            Assert.Null(failed.GetMessage());

            string taskId = "cancel-" + Guid.NewGuid();
            // This overload takes the task id first; the callback cancels that task on each
            // progress report, so the waiter sees the cancel flag set.
            CCloudUpDownloadStatus cancelled = Run(s => client.UploadFileSync(taskId, "folder.root", Host.TempFile("c.txt", 64 * 1024), s, false),
                (p, arg) => client.CancelTask(taskId));
            Assert.True(cancelled.GetIsCancel());
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using CloudCore;
using CloudCore.Impl;
using CloudCore.SessionDB;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the stand-in services once and points the URL factories at them (CLOUD_SERVER must be
    /// set before any of their address fields is read).
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public static CloudServer.Server Server;

        public ServerFixture()
        {
            if (Server == null)
            {
                Server = new CloudServer.Server(0);
                Server.Start();
                Environment.SetEnvironmentVariable("CLOUD_SERVER", Server.BaseUrl);
                Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
            }
        }

        public void Dispose()
        {
        }
    }

    [CollectionDefinition("CloudServer")]
    public class CloudServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>
    /// What a host does: load a provider DLL and ask the sign-in service for a session.
    /// </summary>
    public static class Host
    {
        public static CloudClassFactoryInterface Load(string providerV)
        {
            return CloudFactory.GetCloudClassFactory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, providerV + ".dll"));
        }

        /// <summary>
        /// Opens the login URL without a browser and hands the address the sign-in page sends the
        /// browser to over to the provider's resolution.
        /// </summary>
        public static CloudSessionDataBase SignIn(string loginUrlV, CloudOAuthMessageResolutionInterface resolutionV)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(loginUrlV);
            request.AllowAutoRedirect = false;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                return resolutionV.ResolutionLoginUrlMessage(new Uri(new Uri(loginUrlV), response.Headers["Location"]));
            }
        }

        /// <summary>
        /// Closes the first open form of the given type, as a user would, while the caller waits in
        /// a modal dialog.
        /// </summary>
        public static void CloseWhenShown<T>() where T : Form
        {
            new System.Threading.Thread(() =>
            {
                for (int i = 0; i < 600; i++)
                {
                    System.Threading.Thread.Sleep(50);
                    Form form = null;
                    try { form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible); } catch (InvalidOperationException) { }
                    if (form != null)
                    {
                        form.BeginInvoke(new Action(form.Close));
                        return;
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public static string TempFile(string nameV, int sizeV)
        {
            string dir = Path.Combine(Path.GetTempPath(), "cloudtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, nameV);
            byte[] data = new byte[sizeV];
            new Random(sizeV).NextBytes(data);
            File.WriteAllBytes(path, data);
            return path;
        }
    }

    /// <summary>
    /// Records what a transfer reports; OnProgress runs on each progress report.
    /// </summary>
    public class RecordingStatus : CloudUpDownloadStatusInterface
    {
        public string TaskId, EndItemId;
        public bool Cancelled;
        public CloudException Err;
        public List<int> Progress = new List<int>();
        public Action<RecordingStatus> OnProgress;

        public void ProgressChanged(int progressV, string taskIdV) { Progress.Add(progressV); if (OnProgress != null) OnProgress(this); }
        public void Error(CloudException exceptionV, string taskIdV) { Err = exceptionV; }
        public void CancelOK(string taskIdV) { Cancelled = true; }
        public void StartLoad(string taskIdV) { TaskId = taskIdV; }
        public void EndLoad(string taskIdV, string itemIdV) { EndItemId = itemIdV; }
    }
}

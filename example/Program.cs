/*
 * Reads a provider and a command from the command line, loads the provider's DLL from the program
 * folder through CloudFactory, and runs the command on the objects its factory returns. Run
 * restores the saved default session, validating or refreshing it, and falls back to an
 * interactive login. It then fetches the user and saves the session under the user's id before the
 * command runs. Transfers run on a worker thread while the main thread waits on an event given to
 * the native status object. Main returns 2 on bad usage, 1 on a missing factory or a
 * CloudException, and 0 otherwise, including a cancelled login.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using CloudCore;
using CloudCore.Data;
using CloudCore.SessionDB;

/// <summary>
/// The host's part: load a provider DLL through CloudFactory, restore the saved session or sign in
/// and save it, then run one command on what the factory hands out.
/// </summary>
public static unsafe class Program
{
    const string Usage = "usage: Example PROVIDER COMMAND\n"
        + "  PROVIDER: FaceBook, GoogleDrive, SkyDrive or Evernote\n"
        + "  COMMAND:  login | user | list [folderId] | mkdir NAME [parentId] | rename ID NAME | delete ID\n"
        + "            | upload FILE [folderId] | update ID FILE | download ID FILE | share NAME PRIVACY | logout";

    public static int Main(string[] args)
    {
        // Arguments are checked before any DLL loads. For example, GoogleDrive rename ID has one
        // argument after the command and fails, because rename needs two.
        if (args.Length < 2 || !IsComplete(args[1], args.Length - 2))
        {
            Console.WriteLine(Usage);
            return 2;
        }
        string provider = args[0];
        try
        {
            // The provider name picks the file; for example, GoogleDrive loads GoogleDrive.dll
            // from beside the executable.
            CloudClassFactoryInterface factory = CloudFactory.GetCloudClassFactory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, provider + ".dll"));
            if (factory == null)
            {
                Console.WriteLine("no provider factory in " + provider + ".dll");
                return 1;
            }
            Run(factory, provider, args[1], args.Skip(2).ToArray());
            return 0;
        }
        catch (CloudException ce)
        {
            Console.WriteLine("error: " + ce.GetCloudErrorCode() + " " + ce.Message);
            return 1;
        }
    }

    /// <summary>
    /// countV counts the arguments after the command. Optional ones, such as the folder id for list
    /// or the parent for mkdir, are not required.
    /// </summary>
    static bool IsComplete(string commandV, int countV)
    {
        switch (commandV)
        {
            case "login": case "user": case "logout": case "list": return true;
            case "delete": case "mkdir": case "upload": return countV >= 1;
            case "rename": case "update": case "download": case "share": return countV >= 2;
            default: return false;
        }
    }

    static void Run(CloudClassFactoryInterface factoryV, string providerV, string commandV, string[] argsV)
    {
        CloudConnectInterface connect = factoryV.GetCloudConnect();
        // login always signs in anew; every other command starts from the provider's default saved
        // session.
        CloudSessionDataBase session = commandV == "login" ? null : CloudSessionDBManager.GetDefaultSessionDB(providerV);
        // Because of the && order, a refresh is tried only when validation fails, and the session
        // is dropped only when both fail.
        if (session != null && !connect.IsSessionDbValid(session) && !connect.RefreshSessionDb(session))
        {
            session = null;
        }
        if (session == null)
        {
            session = connect.Login(false);
            // A returned session can be marked as cancelled, so checking for null alone is not
            // enough.
            if (session == null || session.Cancel)
            {
                Console.WriteLine("login cancelled");
                return;
            }
        }
        CloudClientInterface client = factoryV.GetCloudClient(session);
        CloudUserInfo user = client.GetUserInfo();
        // This runs for every command, so a refreshed or new session is stored under the user id
        // before the command itself runs.
        CloudSessionDBManager.AddSessionDB(providerV, user.Id, session);
        switch (commandV)
        {
            case "login":
                Console.WriteLine("signed in as " + user.Name + " (" + user.Id + ")");
                break;
            case "user":
                CloudUserQuotaInfo quota = client.GetUserQuotaInfo();
                Console.WriteLine("user: " + user.Name + " (" + user.Id + ")");
                if (quota != null)
                    Console.WriteLine("quota: " + quota.QuotaUsed + " used of " + quota.QuotaTotal + ", " + quota.QuotaSurplus + " free");
                break;
            case "list":
                // Without a folder id, root folders and root files come from two calls and are
                // joined, with a null from either treated as empty.
                CloudItemInfo[] items = argsV.Length > 0 ? client.GetAllItems(argsV[0])
                    : (client.GetAllRootFolders() ?? new CloudItemInfo[0]).Concat(client.GetAllRootFiles() ?? new CloudItemInfo[0]).ToArray();
                foreach (CloudItemInfo item in items ?? new CloudItemInfo[0])
                    Console.WriteLine((item.IsFolder ? "folder " : "file   ") + item.Id + "  " + item.Name + (item.IsFolder ? "" : "  " + item.Size + " bytes"));
                break;
            case "mkdir":
                // The arguments come as name then parent, while CreateItem takes the parent id
                // first and the name second.
                Print("created", argsV.Length > 1 ? client.CreateItem(argsV[1], argsV[0], "") : client.CreateRootItem(argsV[0], ""));
                break;
            case "rename":
                Print("renamed", client.UpdateItem(argsV[0], argsV[1], ""));
                break;
            case "delete":
                Console.WriteLine(client.DeleteItem(argsV[0]) ? "deleted " + argsV[0] : "not deleted");
                break;
            case "upload":
                // Without a folder id, the call gets an empty string and true as its last
                // argument; with a folder id, it gets the id and false.
                Transfer(factoryV, session, (c, s) => c.UploadFileSync(argsV.Length > 1 ? argsV[1] : "", argsV[0], s, argsV.Length < 2));
                break;
            case "update":
                Transfer(factoryV, session, (c, s) => c.UpdataFileContentSync(argsV[0], argsV[1], s));
                break;
            case "download":
                Transfer(factoryV, session, (c, s) => c.DownloadFileSync(argsV[0], argsV[1], s));
                break;
            case "share":
                CloudShareClientInterface share = factoryV.GetCloudShareClient(session);
                // The argument is upper-cased before matching, so a lower-case privacy name still
                // finds its upper-case IdString.
                CloudPrivacyInfo privacy = share == null ? null : share.GetAllPrivacyInfo().FirstOrDefault(p => p.IdString == argsV[1].ToUpper());
                if (privacy == null)
                {
                    Console.WriteLine(share == null ? "this provider does not share" : "privacy is one of: " + string.Join(", ", share.GetAllPrivacyInfo().Select(p => p.IdString)));
                    break;
                }
                CloudItemInfo shared = share.CreateShareRootItem(argsV[0], "", privacy);
                CloudPrivacyInfo read = share.GetItemPrivacyInfo(shared.Id);
                Console.WriteLine("shared " + shared.Id + "  " + argsV[0] + "  privacy " + (read == null ? "?" : read.IdString));
                break;
            case "logout":
                // The stored session is deleted even when Logout reports failure.
                Console.WriteLine(connect.Logout(session) ? "signed out" : "not signed out");
                CloudSessionDBManager.DeleteSessionDB(providerV, user.Id);
                break;
        }
    }

    static void Print(string whatV, CloudItemInfo itemV)
    {
        Console.WriteLine(itemV == null ? "nothing " + whatV : whatV + " " + (itemV.IsFolder ? "folder " : "file ") + itemV.Id + "  " + itemV.Name);
    }

    /// <summary>
    /// Runs the transfer on a worker, as a native host does, and waits on the event that
    /// CCloudUpDownloadStatus signals; progress comes through its callback.
    /// </summary>
    static void Transfer(CloudClassFactoryInterface factoryV, CloudSessionDataBase sessionV, Action<CloudUpDownloadClientInterface, CCloudUpDownloadStatus> transferV)
    {
        CloudUpDownloadClientInterface client = factoryV.GetCloudUpDownloadClient(sessionV);
        if (client == null)
        {
            Console.WriteLine("this provider has no transfers");
            return;
        }
        CCloudUpDownloadStatus status = new CCloudUpDownloadStatus(client);
        using (ManualResetEvent done = new ManualResetEvent(false))
        {
            // The native status object receives the event's raw OS handle as a pointer, which
            // needs the unsafe context. The using block keeps the handle open until after the
            // wait.
            status.SetWaiteEvent(done.SafeWaitHandle.DangerousGetHandle().ToPointer());
            status.SetCallBack((progress, arg) => Console.Write("\r" + progress + "%"), null);
            Exception failure = null;
            // An exception also sets the event, so the main thread is not left waiting; otherwise
            // the status object signals it.
            Thread worker = new Thread(() => { try { transferV(client, status); } catch (Exception e) { failure = e; done.Set(); } });
            worker.Start();
            done.WaitOne();
            worker.Join();
            Console.WriteLine();
            // Cancellation is checked before the result. A failure shows the exception text, or
            // nothing after the colon when no exception was thrown.
            if (status.GetIsCancel())
                Console.WriteLine("cancelled");
            else if (status.GetLoadResult())
                Console.WriteLine("done: " + status.GetMessage());
            else
                Console.WriteLine("failed: " + (failure == null ? "" : failure.Message));
        }
    }
}

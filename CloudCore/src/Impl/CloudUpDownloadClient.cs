/*
 * Moves files between the local disk and the cloud by synchronous stream copies, one method each
 * for upload, content update and download. Each transfer first refreshes the session through the
 * connect object. It then opens a local file stream and a remote stream built from the URL
 * factory's URL data, and registers a CloudFileStreamHandle so CancelTask can stop it. The copy
 * reports progress to the status interface, which then gets EndLoad, CancelOK or Error. Streams
 * are closed and the task entry is removed in finally blocks. Task ids come from a static counter
 * shared by all instances, and subclasses supply upload parameters and download lengths through
 * virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Web;
using CloudCore.Util;
using CloudCore.Data;
using CloudCore.SessionDB;
using CloudCore.Log;

namespace CloudCore.Impl
{
      /// <summary>
      /// 云文件 上传/下载功能 封装 的实现类
      /// </summary>
      public class CloudUpDownloadClient:CloudBase, CloudUpDownloadClientInterface
      {
         /// <summary>
         /// Incremented atomically by every instance on each task id request, so ids from
         /// several instances share one counter.
         /// </summary>
         protected static int _num;
         /// <summary>
         /// Cancelable copy handles keyed by task id, used only when _isMultiTask is true; every
         /// access is wrapped in lock on the dictionary itself. Add throws if a caller passes a
         /// task id that is still registered.
         /// </summary>
         protected Dictionary<string, CloudUpDownloadTaskCancelInterface> _taskList = new Dictionary<string, CloudUpDownloadTaskCancelInterface>();
         /// <summary>
         /// The first constructor leaves this true; only the constructor with the isMultiTask
         /// argument can switch to the single-task mode that keeps one handle in _currentTask.
         /// </summary>
         protected bool _isMultiTask = true;

         /// <summary>
         /// Upper-cased suffixes without the dot; while null, ValidFileTypeIsSupported returns
         /// false for every file name.
         /// </summary>
         protected string[] _supportedFileType = null;
         /// <summary>
         /// In single-task mode each transfer overwrites this, so CancelTask reaches only the most
         /// recently started copy.
         /// </summary>
         protected CloudUpDownloadTaskCancelInterface _currentTask = null;//当前可取消任务
         protected CloudUpDownloadUrlFactoryInterface _urlFactory = null;//上传下载URL工厂接口
         protected CloudResultDataParseInterface _crdpi = null;          //上传返回串接口 

         /// <summary>
         /// Shared by every download of this instance and replaceable through
         /// SetDownLoadFileSession.
         /// </summary>
         protected CloudDownloadFileSession _CloudDownLoadFileSession;   

         public CloudUpDownloadClient(CloudSessionDataBase csdbV, CloudUpDownloadUrlFactoryInterface urlFactoryV)
         {
            _csdb = csdbV;
            _urlFactory = urlFactoryV;

            _CloudDownLoadFileSession = new CloudDownloadFileSession();
         }

        /// <summary>
        /// 下载文件时使用设置中的session，比如默认可设置 DecompressionMethods
        /// </summary>
        /// <param name="CloudDownLoadFileSession"></param>
         public virtual void SetDownLoadFileSession(CloudDownloadFileSession CloudDownLoadFileSession)
         {
             _CloudDownLoadFileSession = CloudDownLoadFileSession;
         }

        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="crdpiV"></param>
         public void SetResultDataParse(CloudResultDataParseInterface crdpiV)
         {
            _crdpi = crdpiV;
         }

         public CloudUpDownloadClient(CloudSessionDataBase csdbV, CloudUpDownloadUrlFactoryInterface urlFactoryV,bool isMultiTask)
         {
            _isMultiTask = isMultiTask;
            _urlFactory = urlFactoryV;
            _csdb = csdbV;

            _CloudDownLoadFileSession = new CloudDownloadFileSession();
         }

         /// <summary>
         /// 按类型过滤
         /// </summary>
         /// <param name="fileTypeV"></param>
         public virtual void SetSupportedFileType(string fileTypeV)
         {
            SetSupportedFileType(fileTypeV, " ");
         }

         /// <summary>
         /// 按类型过滤
         /// </summary>
         /// <param name="fileTypeV"></param>
         public virtual void SetSupportedFileType(string fileTypeV, string splitStrV)
         {
            // Upper-casing here and upper-casing the suffix in ValidFileTypeIsSupported make the
            // match case-insensitive. With a space separator, "jpg  png" becomes ["JPG", "PNG"],
            // and the empty entry between the two spaces is dropped.
            fileTypeV = fileTypeV.ToUpper();
            _supportedFileType = fileTypeV.Split(new string[] { splitStrV }, StringSplitOptions.RemoveEmptyEntries);
         }

         /// <summary>
         /// 过滤类型
         /// </summary>
         /// <param name="fileNameV"></param>
         public virtual bool ValidFileTypeIsSupported(string fileNameV)
         {
            if (fileNameV == null || fileNameV.Length < 1)
            {
               return false;
            }
            bool result = false;
            if (_supportedFileType != null)
            {
               // Only the text after the last dot counts: "a.tar.gz" gives "gz", and "photo.Png"
               // matches "PNG". A name ending in "." yields an empty suffix, which no entry can
               // equal because empty entries were removed.
               int index = fileNameV.LastIndexOf(".");
               if (index < 0)
               {
                  return false;
               }
               string suffix = fileNameV.Substring(index + 1);
               for (int i = 0; i < _supportedFileType.Length; i++)
               {
                  if (suffix.ToUpper().Equals(_supportedFileType[i]))
                  {
                     result = true;
                     break;
                  }
               }
            }
            return result;
         }

         /// <summary>
         /// 取消 传输
         /// </summary>
         /// <param name="taskIdV"></param>
         public virtual void CancelTask(string taskIdV)
         {
            // In multi-task mode an unknown id is ignored. In single-task mode taskIdV is not
            // looked at at all, and whichever copy is current gets cancelled.
            if (_isMultiTask)
            {
               lock (_taskList)
               if (_taskList.ContainsKey(taskIdV))
               {
                  _taskList[taskIdV].Cancel();
                  // The transfer methods also remove their entry when they end.
                  _taskList.Remove(taskIdV);
               }
            }
            else
            {
               if (_currentTask != null)
               {
                  _currentTask.Cancel();
                  _currentTask = null;
               }
            }
         }

         /// <summary>
         ///  同步 方式上传文件
         /// </summary>
         /// <param name="itemIdV"></param>
         /// <param name="localFilePathV"></param>
         /// <param name="cudiV"></param>
         /// <returns></returns>
         public virtual string UploadFileSync(string itemIdV, string localFilePathV, CloudUpDownloadStatusInterface cudiV)
         {
            return UploadFileSync(itemIdV, localFilePathV, cudiV, false);
         }


         /// <summary>
         /// 上传文件
         /// </summary>
         /// <param name="itemIdV"></param>
         /// <param name="localFilePathV"></param>
         /// <param name="cudiV"></param>
         /// <returns></returns>
         public virtual string UploadFileSync(string itemIdV, string localFilePathV, CloudUpDownloadStatusInterface cudiV,bool isToRootV)
         {
            // The generated id is not returned: callers of this overload get only the upload
            // result string.
            string taskId = GetOnlyOneTaskId(itemIdV);
            return UploadFileSync(taskId, itemIdV, localFilePathV, cudiV, isToRootV);
         }

         /// <summary>
         /// 同步 方式进行上传
         /// </summary>
         /// <param name="taskIdV"></param>
         /// <param name="itemIdV"></param>
         /// <param name="localFilePathV"></param>
         /// <param name="cudiV"></param>
         /// <returns></returns>
         public virtual string UploadFileSync(string taskIdV, string itemIdV, string localFilePathV, CloudUpDownloadStatusInterface cudiV,bool isToRootV)
         {
            // The session is refreshed before anything else so the URL factory and credentials
            // below see current token data.
            CloudConnectInterface cci = GetCloudConnect();
            if (cci != null)
            {
               cci.RefreshSessionDb(GetCloudSessionDataBase());
            }
            Stream reader = null;
            Stream writer = null;
            string resultInfo = "";
            CloudUploadFileSession cufb = null;
            try
            {

               Console.WriteLine("[UploadFileSync]Create ReadFileStream");
               // StartLoad is reported before the local file check, so a missing file produces
               // StartLoad followed by Error and then the thrown CloudException.
               cudiV.StartLoad(taskIdV);
               if (!File.Exists(localFilePathV))
               {
                  CloudException error = new CloudException(CloudException.CloudErrorCode.CLOUD_LOCALFILE_ERROR, "文件不存在");
                  cudiV.Error(error, taskIdV);
                  throw error;
               }
               reader = GetReadStreamFromFile(localFilePathV);
               if (reader == null)
               {
                  CloudException error = new CloudException(CloudException.CloudErrorCode.CLOUD_LOCALFILE_ERROR, "获取文件流对象失败");
                  cudiV.Error(error, taskIdV);
                  throw error;
               }
               long fileLength = reader.Length;
               //获取URL
               CloudUrlData urlData = null;
               if (isToRootV)
               {
                  // Uploading to the root ignores itemIdV and builds the URL from the session and
                  // the file name alone.
                  urlData = _urlFactory.GetUploadRootUrl(_csdb, GetFileName(localFilePathV));
               }
               else
               {
                  CloudItemInfo itemInfo = null;
                  // If there is no cloud client or the detail lookup returns null, the URL is
                  // built from the raw item id string instead of the item info.
                  if (GetCloudClient() != null)
                  {
                     itemInfo = GetCloudClient().GetItemDetail(itemIdV);
                  }
                  if (itemInfo != null)
                  {
                     urlData = _urlFactory.GetUploadUrl(_csdb, itemInfo, GetFileName(localFilePathV));
                  }
                  else
                  {
                     urlData = _urlFactory.GetUploadUrl(_csdb, itemIdV, GetFileName(localFilePathV));
                  }
               }

               // The returned parameter object is used directly, so an override of
               // GetUploadFileParameter must return a non-null object; the base returns null.
               CloudUrlFileBodyParmeter cufbp = GetUploadFileParameter(GetFileName(localFilePathV));

               cufbp.FileLength = fileLength;
               cufbp.FileName = GetFileName(localFilePathV);
               cufbp.Key = "file";

               cufbp.Icredentials = null;

               // When AppSecret equals "WindowsAuther", the token and token secret are sent as
               // network credentials, user name and password; otherwise no credentials are set.
               if (_csdb.AppSecret.CompareTo("WindowsAuther") == 0)
               {
                  cufbp.Icredentials = new NetworkCredential(_csdb.Token, _csdb.TokenSecret);
               }

               cufb = new CloudUploadFileSession(cufbp);
               writer = cufb.OpenWriteStreamSync(urlData);
               if (writer == null)
               {
                  CloudException error = new CloudException(CloudException.CloudErrorCode.CLOUD_LOCALFILE_ERROR, "获取文件上传流失败");
                  cudiV.Error(error, taskIdV);
                  throw error;
               }

               CloudFileStreamHandle cfstream = new CloudFileStreamHandle();
               // The handle is registered before the copy starts so that CancelTask, called from
               // another thread during CopyStream, can find it.
               if (_isMultiTask)
               {
                  lock (_taskList) _taskList.Add(taskIdV, cfstream);
               }
               else
               {
                  _currentTask = cfstream;
               }
               bool cpRes = cfstream.CopyStream(taskIdV, reader, writer, cudiV, reader.Length);
               if (cpRes)
               {
                  // On cancel the writer is closed without CloseOpenStream and the request is
                  // aborted, so no response is read and resultInfo stays "".
                  if (cfstream.CopyCancel)
                  {
                     CloseStream(null, writer);
                     cufb.AbortRequest();
                     cudiV.CancelOK(taskIdV);
                  }
                  else
                  {
                     // The upload stream must be finished through CloseOpenStream before
                     // GetResponseDataSync can read the server reply.
                     cufb.CloseOpenStream(writer, urlData);
                     string resultData = cufb.GetResponseDataSync();
                     // An empty reply under "WindowsAuther" counts as success, and the result is
                     // built locally. For a root upload of "C:\in\b.txt" with Scope "docs" it is
                     // "docs/b.txt". Otherwise the item id and file name are joined with no
                     // separator, so item "dir/" gives "dir/b.txt".
                     if (resultData == "" && _csdb.AppSecret.CompareTo("WindowsAuther") == 0)
                     {//Windows验证上传成功不需要返回json串的方式
                        if (isToRootV)
                        {
                           resultInfo = _csdb.Scope + "/" + GetFileName(localFilePathV);
                        }
                        else
                        {
                           resultInfo = itemIdV + GetFileName(localFilePathV);
                        }
                     }
                     else
                     {
                        // With no parser set through SetResultDataParse the reply is discarded and
                        // the result is "".
                        resultInfo = _crdpi == null ? "" : _crdpi.GetParseUploadResultInfo(resultData);
                     }
                     cudiV.EndLoad(taskIdV, resultInfo);
                  }
                  CloseStream(reader, null);
               }
               else
               {
                  // A false return from CopyStream is reported through Error and thrown as
                  // CLOUD_UNKNOW.
                  CloudException error = new CloudException(CloudException.CloudErrorCode.CLOUD_UNKNOW, "未知异常");
                  cudiV.Error(error, taskIdV);
                  throw error;
               }
            }
            catch (CloudException ce)
            {
               // Only CloudException is caught. Other exceptions, such as ones from the URL
               // factory, propagate without a cudiV.Error call, though the finally block still
               // runs.
               throw ce;
            }
            finally
            {
               // Runs on every path; streams already closed above are closed again here, and
               // CloseStream swallows any exception from that.
               CloseStream(reader, writer);
               // Done in both modes; removing an id that was never added, or that CancelTask
               // already removed, does nothing.
               lock (_taskList) _taskList.Remove(taskIdV);
               if (cufb != null)
               {
                  // AbortRequest is called on success too, after the response has already been
                  // read.
                  cufb.AbortRequest();
               }
            }
            return resultInfo;
         }

         public string UpdataFileContentSync(string itemIdV, string localFilePathV, CloudUpDownloadStatusInterface cudiV)
         {
            string taskId = GetOnlyOneTaskId(itemIdV);
            return UpdataFileContentSync(taskId, itemIdV, localFilePathV, cudiV);
         }

         /// <summary>
         /// Unlike UploadFileSync this overwrites an existing cloud item. It needs both a cloud
         /// client and the item's details, and throws a CloudException after reporting Error if
         /// either is missing.
         /// </summary>
         public string UpdataFileContentSync(string taskIdV, string itemIdV, string localFilePathV, CloudUpDownloadStatusInterface cudiV)
         {
            CloudConnectInterface cci = GetCloudConnect();
            if (cci != null)
            {
               cci.RefreshSessionDb(GetCloudSessionDataBase());
            }
            Stream reader = null, writer = null;
            string resultInfo="";
            CloudUploadFileSession cufb=null;
            try
            {
               CloudLogFactory.PrintLogMessage("[UploadFileSync]Create ReadFileStream");
               cudiV.StartLoad(taskIdV);
               if (!File.Exists(localFilePathV))
               {
                  CloudException error = new CloudException(CloudException.CloudErrorCode.CLOUD_LOCALFILE_ERROR, "文件不存在");
                  cudiV.Error(error, taskIdV);
                  throw error;
               }
               reader = GetReadStreamFromFile(localFilePathV);
               if (reader == null)
               {
                  CloudException error = new CloudException(CloudException.CloudErrorCode.CLOUD_LOCALFILE_ERROR, "获取文件输入流失败");
                  cudiV.Error(error, taskIdV);
                  throw error;
               }
               long fileLength = reader.Length;
               //获取URL
               CloudUrlData urlData = null;
               CloudItemInfo itemInfo = null;
               if (GetCloudClient() != null)
               {
                  itemInfo = GetCloudClient().GetItemDetail(itemIdV);
               }
               else
               {
                  CloudException error = new CloudException(CloudException.CloudErrorCode.CLOUD_UNKNOW, "获取CloudClient句柄失败");
                  cudiV.Error(error, taskIdV);
                  throw error;
               }
               if (itemInfo != null)
               {
                  urlData = _urlFactory.GetUpdateUrl(_csdb, itemInfo, GetFileName(localFilePathV));
               }
               else
               {
                  CloudException error = new CloudException(CloudException.CloudErrorCode.CLOUD_CLOUDFILE_ERROR, "获取云端文件信息失败");
                  cudiV.Error(error, taskIdV);
                  throw error;
               }
               CloudUrlFileBodyParmeter cufbp = GetUploadFileParameter(GetFileName(localFilePathV));

               cufbp.FileLength = fileLength;
               // The part is sent under the cloud item's current name, not the local file's name,
               // so the item keeps its name when its content is replaced.
               cufbp.FileName = itemInfo.Name;
               cufbp.Key = "file";

               cufbp.Icredentials = null;

               if (_csdb.AppSecret.CompareTo("WindowsAuther") == 0)
               {
                  cufbp.Icredentials = new NetworkCredential(_csdb.Token, _csdb.TokenSecret);
               }

               cufb = new CloudUploadFileSession(cufbp);
               writer = cufb.OpenWriteStreamSync(urlData);
               if (writer == null)
               {
                  CloudException error = new CloudException(CloudException.CloudErrorCode.CLOUD_CLOUDFILE_ERROR, "获取文件上传流失败");
                  cudiV.Error(error, taskIdV);
                  throw error;
               }

               CloudFileStreamHandle cfstream = new CloudFileStreamHandle();
               if (_isMultiTask)
               {
                  lock (_taskList) _taskList.Add(taskIdV, cfstream);
               }
               else
               {
                  _currentTask = cfstream;
               }
               bool cpRes = cfstream.CopyStream(taskIdV, reader, writer, cudiV, reader.Length);
               if (cpRes)
               {
                  if (cfstream.CopyCancel)
                  {
                     CloseStream(null, writer);
                     // CancelOK is reported before the request is aborted here, the opposite order
                     // from UploadFileSync.
                     cudiV.CancelOK(taskIdV);
                     cufb.AbortRequest();
                  }
                  else
                  {
                     cufb.CloseOpenStream(writer, urlData);
                     string resultData = cufb.GetResponseDataSync();
                     if (resultData == "" && _csdb.AppSecret.CompareTo("WindowsAuther") == 0)
                     {//Windows验证上传成功不需要返回json串的方式，只需返回itemId
                        // With an empty reply under "WindowsAuther", the result is the item id
                        // that was updated.
                        resultInfo = itemIdV;
                     }
                     else
                     {
                        resultInfo = _crdpi == null ? "" : _crdpi.GetParseUploadResultInfo(resultData);
                     }
                     cudiV.EndLoad(taskIdV, resultInfo);
                  }
                  
                  CloseStream(reader, null);
               }
               else
               {
                  CloudException error = new CloudException(CloudException.CloudErrorCode.CLOUD_UNKNOW, "未知异常");
                  cudiV.Error(error, taskIdV);
                  throw error;
               }
            }
            catch(CloudException ce)
            {
               throw ce;
            }
            finally
            {
               CloseStream(reader, writer);
               lock (_taskList) _taskList.Remove(taskIdV);
               if (cufb != null)
               {
                  cufb.AbortRequest();
               }
            }
            return resultInfo;
         }

         /// <summary>
         /// 下载云端文件
         /// </summary>
         /// <param name="itemIdV">目标文件的ID</param>
         /// <param name="localFilePathV">本地存储地址</param>
         /// <param name="cudiV">进度回调函数</param>
         /// <returns>下载任务的ID</returns>
         public virtual string DownloadFileSync(string itemIdV, string localFilePathV, CloudUpDownloadStatusInterface cudiV)
         {
            // Returns the generated task id, not a path or server result; the outcome reaches the
            // caller only through cudiV and exceptions.
            string taskId = GetOnlyOneTaskId(itemIdV);
            DownloadFileSync(taskId, itemIdV,localFilePathV, cudiV);
            return taskId;
         }


         public virtual void DownloadFileSync(string taskIdV, string itemIdV, string localFilePathV, CloudUpDownloadStatusInterface cudiV)
         {
            CloudConnectInterface cci = GetCloudConnect();
            if (cci != null)
            {
               cci.RefreshSessionDb(GetCloudSessionDataBase());
            }
            Stream writer = null, reader = null;
            try
            {
               Console.WriteLine("[DownloadFileSync]Create WriteFileStream");
               cudiV.StartLoad(taskIdV);
               // The local file is created or truncated before the remote item is looked up, so
               // any later failure leaves an empty or newly created file on disk.
               writer = GetWriteStreamFromFile(localFilePathV);
               if (writer == null)
               {
                  CloudException error = new CloudException(CloudException.CloudErrorCode.CLOUD_LOCALFILE_ERROR, "获取文件输出流失败");
                  cudiV.Error(error, taskIdV);
                  throw error;
               }

               long streamLength = 0;
               CloudUrlData urlData = null;
               CloudItemInfo itemInfo = null;
               if (GetCloudClient() != null)
               {
                  itemInfo = GetCloudClient().GetItemDetail(itemIdV);
               }
               // With item details the expected length is the item's Size; without them the base
               // hook returns -1, which is passed to CopyStream as the total.
               if (itemInfo != null)
               {
                  streamLength = GetDownloadStreamLength(itemInfo);
                  urlData = _urlFactory.GetDownloadUrl(_csdb, itemInfo);
               }
               else
               {
                  streamLength = GetDownloadStreamLength(itemIdV);
                  urlData = _urlFactory.GetDownloadUrl(_csdb, itemIdV);
               }
               
               // The download uses the instance's shared session, not GetDownloadStreamSync, so
               // settings applied through SetDownLoadFileSession take effect here.
               reader = _CloudDownLoadFileSession.GetReadStreamSync(urlData);
               if (reader == null)
               {
                  CloudException error = new CloudException(CloudException.CloudErrorCode.CLOUD_LOCALFILE_ERROR, "获取文件下载流失败");
                  cudiV.Error(error, taskIdV);
                  throw error;
               }
               CloudFileStreamHandle cfstream = new CloudFileStreamHandle();
               if (_isMultiTask)
               {
                  lock (_taskList) _taskList.Add(taskIdV, cfstream);
               }
               else
               {
                  _currentTask = cfstream;
               }

               // The return value is not checked; success is decided below by the cancel flag and
               // by whether closing both streams worked.
               cfstream.CopyStream(taskIdV, reader, writer, cudiV, streamLength);
               // Closing the file writer flushes its buffered data, so a close failure, shown by a
               // non-null message, is treated as a failed download rather than a finished one.
               string closeInfoResult = CloseStream(reader, writer);
               if (cfstream.CopyCancel)
               {
                  cudiV.CancelOK(taskIdV);
               }

               else if (closeInfoResult == null)
               {
                  // EndLoad receives the item id as its result string.
                  cudiV.EndLoad(taskIdV, itemIdV);
               }
               else
               {
                  CloudException error = new CloudException(CloudException.CloudErrorCode.CLOUD_UNKNOW, "未知异常");
                  cudiV.Error(error, taskIdV);
                  throw error;
               }
            }
            catch (CloudException ce)
            {
               throw ce;
            }
            finally
            {
               CloseStream(reader, writer);
               lock (_taskList) _taskList.Remove(taskIdV);
            }
         }

         #region internal function
         /// <summary>
         /// 获取上传文件参数
         /// </summary>
         /// <returns></returns>
         protected virtual CloudUrlFileBodyParmeter GetUploadFileParameter(string fileNameV)
         {
            // Base hook returns null; the upload methods set fields on the returned object, so a
            // derived class has to supply one.
            return null;
         }

         /// <summary>
         /// 获取下载流
         /// </summary>
         /// <param name="urlDataV"></param>
         /// <returns></returns>
         protected virtual Stream GetDownloadStreamSync(CloudUrlData urlDataV)
         {

            // Creates a new download session for each call instead of using the instance's shared
            // one.
            return CloudDownloadFileSession.GetCreateNewFileSession().GetReadStreamSync(urlDataV);
         }

         protected virtual Int64 GetDownloadStreamLength(string itemIdV)
         {
            // -1 is the value passed on as the expected total when only an item id is known.
            return -1;
         }

         protected virtual Int64 GetDownloadStreamLength(CloudItemInfo itemV)
         {
            return itemV.Size;
         }

         /// <summary>
         /// Interlocked gives each caller, on any thread or instance, a distinct counter value; the
         /// counter wraps to a negative number after Int32.MaxValue. The first call for item "abc"
         /// yields "1_abc_" followed by the current tick count.
         /// </summary>
         protected virtual string GetOnlyOneTaskId(string itemIdV)
         {
            int num = System.Threading.Interlocked.Increment(ref _num);

            return num.ToString() + "_" + itemIdV + "_" + DateTime.Now.Ticks.ToString();
         }

         protected virtual string GetFileName(string localFilePathV)
         {
            return Path.GetFileName(localFilePathV);
         }

         /// <summary>
         /// Each stream is closed in its own try so a failing input close does not skip the output
         /// close. The result is null when both closes succeed; when both fail, the output stream's
         /// message wins because it is assigned last.
         /// </summary>
         protected virtual string CloseStream(Stream inV, Stream outV)
         {
            string response = null;
            try
            {
               if (inV != null)
               {
                  inV.Close();
               }
            }
            catch (Exception e)
            {
               Console.WriteLine(e.Message);
               response = e.Message;
            }
            try
            {
               if (outV != null)
               {
                  outV.Close();
               }
            }
            catch (Exception e)
            {
               Console.WriteLine(e.Message);
               response = e.Message;
            }
            return response;
         }
         #endregion

         #region private function
         /// <summary>
         /// An existing file is opened for writing and truncated, so a shorter download leaves
         /// nothing of the old file.
         /// </summary>
         private Stream GetWriteStreamFromFile(string localFilePathV)
         {
            FileStream fs = null;
            try
            {
               FileInfo fi = new FileInfo(localFilePathV);
               if (!fi.Exists)
               {
                  // FileInfo.Create opens the new file with read/write access.
                  fs = fi.Create();
               }
               else
               {
                  fs = fi.Open(FileMode.Truncate, FileAccess.Write);
               }

            }
            catch (PathTooLongException pe)
            {
               // Only a too-long path becomes a CloudException. Any other failure, such as a
               // missing directory or denied access, returns null so the caller reports
               // CLOUD_LOCALFILE_ERROR.
               throw new CloudException(CloudException.CloudErrorCode.CLOUD_FILETOOLONG_ERROR, pe.Message, pe);
            }
            catch (Exception e)
            {
               Console.WriteLine(e.Message);
               return null;
            }
            return fs;
         }

         /// <summary>
         /// Opens the file for reading only. A missing file or a too-long path is thrown as a
         /// CloudException, and any other failure is logged and returns null, which the upload
         /// methods report as a local file error.
         /// </summary>
         private Stream GetReadStreamFromFile(string localFilePathV)
         {
            Stream stream = null;
            try
            {
               stream = new FileStream(localFilePathV, FileMode.Open, FileAccess.Read);
            }
            catch (FileNotFoundException fe)
            {
               throw new CloudException(CloudException.CloudErrorCode.CLOUD_LOCALFILE_ERROR, fe.Message, fe);
            }
            catch (PathTooLongException pe)
            {
               throw new CloudException(CloudException.CloudErrorCode.CLOUD_FILETOOLONG_ERROR, pe.Message, pe);
            }
            catch (Exception e)
            {
               Console.WriteLine(e.Message);
               stream = null;
            }
            return stream;
         }
         #endregion
      }
}

/*
 * Sets up the Drive transfer client with its own URL factory and the list of uploadable types, and
 * describes the file part of an upload.
 */
using CloudCore.Impl;
using CloudCore.Util;
using CloudCore.SessionDB;

namespace GoogleDrive
{
    /// <summary>
    /// 上傳時檔案內容是 multipart/related 的第二部分，沒有表單欄位名稱
    /// </summary>
    public class GoogleDriveCloudUpDownloadClient : CloudUpDownloadClient
    {
        public GoogleDriveCloudUpDownloadClient(CloudSessionDataBase csdbV)
            : base(csdbV, new GoogleDriveCloudUrlFactory())
        {
            SetSupportedFileType(GoogleDriveCloudInfoManager.GetCloudSupportType(), ",");
        }

        protected override CloudUrlFileBodyParmeter GetUploadFileParameter(string fileNameV)
        {
            CloudUrlFileBodyParmeter file = new CloudUrlFileBodyParmeter();
            // Every file gets the same binary content type; the file name does not choose it.
            file.IsBlock = true;
            file.ContentType = "application/octet-stream";
            return file;
        }
    }
}

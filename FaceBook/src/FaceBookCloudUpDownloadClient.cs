/*
 * Facebook upload and download client. It limits uploads to the info manager's extension list,
 * sends each file as a single non-block octet-stream part, and reads downloads in fixed 10 KB
 * pieces. Only one upload runs at a time per instance. IsPhoto also decides between the photo and
 * video upload endpoints in the URL factory.
 */
using System;
using CloudCore;
using CloudCore.Data;
using CloudCore.Util;
using CloudCore.Impl;
using CloudCore.SessionDB;

namespace FaceBook
{
    internal class FaceBookCloudUpDownloadClient : CloudUpDownloadClient
    {
        public FaceBookCloudUpDownloadClient(CloudSessionDataBase csdbV)
            : base(csdbV, new FaceBookCloudUrlFactory())
        {
            // The info manager's comma-separated, upper-cased list is split on "," here.
            this.SetSupportedFileType(FaceBookCloudInfoManager.GetCloudSupportType(), ",");
        }

        protected override CloudUrlFileBodyParmeter GetUploadFileParameter(string fileNameV)
        {
            CloudUrlFileBodyParmeter file = new CloudUrlFileBodyParmeter();
            file.IsBlock = false;//不支持块传输
            file.ContentType = "application/octet-stream";

            return file;
        }

        protected override long GetDownloadStreamLength(string itemIdV)
        {
            #region
            //Facebook的下载分块大小为：1024 * 10，即10KB
            #endregion

            return 1024 * 10;
        }

        /// <summary>
        /// Shared by every UploadFileSync call on this instance; since the factory caches one
        /// instance, uploads made through one factory run one after another.
        /// </summary>
        private object lockObj = new object();
        public override string UploadFileSync(string taskIdV, string itemIdV, string localFilePathV, CloudUpDownloadStatusInterface cudiV, bool isToRootV)
        {
            string ret = "";

            lock (lockObj)
            {
                ret = base.UploadFileSync(taskIdV, itemIdV, localFilePathV, cudiV, isToRootV);
            }

            return ret;
        }

        public static bool IsPhoto(string fileNameV)
        {
            string photoExtSet = "GIF JPG PNG PSD TIF JP2 IFF WBMP XBM BMP";

            // Example: "a.b.jpg" gives "JPG" and true, "clip.mp4" gives "MP4" and false, and a
            // name with no dot gives "" and false.
            string ext = (fileNameV.LastIndexOf(".") == -1 ? "" : fileNameV.Substring(fileNameV.LastIndexOf(".") + 1));
            ext = ext.ToUpper();

            return !string.IsNullOrEmpty(ext) && photoExtSet.Contains(ext);
        }
    }
}

/*
 * Supplies the SkyDrive details for the generic upload and download client. These are the allowed
 * file types from SkyDriveCloudInfoManager, a non-block octet-stream upload body, and the download
 * length read from the item's metadata. The length lookup sends its own item detail request
 * through the current CloudSession and parses the size string.
 */
using System;
using CloudCore.Impl;
using CloudCore.SessionDB;
using CloudCore.Util;
using SkyDrive.Data;

namespace SkyDrive
{
    /// <summary>
    /// SkyDrive上下传客户端对象
    /// </summary>
    public class SkyDriveCloudUpDownloadClient : CloudUpDownloadClient
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="csdbV">会话参数</param>
        public SkyDriveCloudUpDownloadClient(CloudSessionDataBase csdbV) :
            base(csdbV, new SkyDriveCloudUrlFactory())
        {
            // The second argument names the separator used in the supported-type list.
            SetSupportedFileType(SkyDriveCloudInfoManager.GetCloudSupportType(), ",");
        }


        #region 实际可以使用的方法
        /// <summary>
        /// 获取文件上传时的参数
        /// </summary>
        /// <param name="fileNameV">要上传的文件名</param>
        /// <returns>上传时的参数</returns>
        protected override CloudUrlFileBodyParmeter GetUploadFileParameter(string fileNameV)
        {
            CloudUrlFileBodyParmeter cufbp = new CloudUrlFileBodyParmeter();
            cufbp.IsBlock = false;
            cufbp.ContentType = @"application/octet-stream";
            return cufbp;
        }

        /// <summary>
        /// 获取下载文件的长度
        /// </summary>
        /// <param name="itemIdV">文件ID</param>
        /// <returns>文件的长度</returns>
        protected override long GetDownloadStreamLength(string itemIdV)
        {
            SkyDriveCloudItemInfo sdcci = GetCloudItemInfo(itemIdV);
            // A missing or empty size gives 0, and a non-numeric size makes long.Parse throw a
            // FormatException.
            if (sdcci != null && !String.IsNullOrEmpty(sdcci.size))
            {
                return long.Parse(sdcci.size);
            }
            return 0;
        }

        /// <summary>
        /// 获取Item详细信息
        /// </summary>
        /// <param name="itemIdV">Item的id</param>
        /// <returns>返回SkyDriveCloudItemInfo</returns>
        private SkyDriveCloudItemInfo GetCloudItemInfo(String itemIdV)
        {
            // Each call builds a fresh URL factory and uses the current CloudSession instance, not
            // the base client's session, to fetch the item detail.
            SkyDriveCloudUrlFactory sdcuf = new SkyDriveCloudUrlFactory();
            CloudUrlData cudStreamlength = sdcuf.GetItemDetailUrl(_csdb, itemIdV);
            String strRetItemInfo = CloudSession.GetCurrentInstance().GetResponseDataSync(cudStreamlength);
            System.Console.WriteLine("[系统消息]读取下载信息：" + strRetItemInfo);
            return CloudJSONDeserializer.GetDeserialize<SkyDriveCloudItemInfo>(strRetItemInfo);
        }
        #endregion
    }
}

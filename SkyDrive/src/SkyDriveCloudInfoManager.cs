/*
 * Describes the OneDrive provider to the CloudCore framework. GetCloudInfo builds one CloudInfo
 * lazily and returns that same instance on later calls, with the supported extensions taken from
 * the comma-separated list below.
 */
using System;

using CloudCore;
using CloudCore.Impl;

namespace SkyDrive
{
    public class SkyDriveCloudInfoManager : CloudInfoManager
    {
        /// <summary>
        /// Comma-separated file extensions without dots; GetCloudSupportType upper-cases the list,
        /// so lower-case entries added here still come out upper-case.
        /// </summary>
        private static string _cloudSupportType =
            "3G2,3GP,AI,BMP,CHM,DOC,DOCM,DOCX,DOT,DOTX,EPUB,GIF,JPEG,JPG,MP3,MP4,ONE," +
            "PDF,PNG,POT,POTM,POTX,PPS,PPSM,PPSX,PPT,PPTM,PPTX,PSD,TIF,TIFF,TXT,XLS," +
            "XLSB,XLSM,XLSX,WAV,WEBP,WMV,MPG,AVI,MPEG";

        /// <summary>
        /// 获得云存储支持的文件类型
        /// </summary>
        public static string GetCloudSupportType()
        {
            return _cloudSupportType.ToUpper();
        }
        /// <summary>
        /// 重载虚函数
        /// </summary>
        public override CloudInfo GetCloudInfo()
        {
            // Only the first call fills the inherited _cloudInfo; later calls return it unchanged.
            if (_cloudInfo == null)
            {
                _cloudInfo = new CloudInfo();
                _cloudInfo.CloudName = "OneDrive";
                _cloudInfo.CloudType = (int)CloudType.SKYDRIVE;
                _cloudInfo.IsMultiUser = false;
                _cloudInfo.IsShared = false;
                _cloudInfo.IsCacheable = true;
                _cloudInfo.SupportedType = GetCloudSupportType();
            }
            return _cloudInfo;
        }
    }
}

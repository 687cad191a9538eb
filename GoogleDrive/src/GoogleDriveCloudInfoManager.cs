/*
 * Describes Google Drive to the core. GetCloudInfo builds one CloudInfo with the name, type code
 * and flags on its first call and returns that same object afterwards. Its supported types are the
 * extension list below.
 */
using CloudCore;
using CloudCore.Impl;

namespace GoogleDrive
{
    public class GoogleDriveCloudInfoManager : CloudInfoManager
    {
        //可上傳的檔案類型
        private static string _cloudSupportType = "BMP,CSV,DOC,DOCX,GIF,HTML,JPEG,JPG,MP3,MP4,MPEG,ODS,ODT,PDF,PNG,PPT,PPTX,RTF,TIF,TIFF,TXT,WAV,WMV,XLS,XLSX,ZIP";

        /// <summary>
        /// The transfer client also receives this list, with a comma given as the separator.
        /// </summary>
        public static string GetCloudSupportType()
        {
            return _cloudSupportType;
        }

        public override CloudInfo GetCloudInfo()
        {
            if (_cloudInfo == null)
            {
                _cloudInfo = new CloudInfo();
                _cloudInfo.CloudName = "Google Drive";
                _cloudInfo.CloudType = 6;
                _cloudInfo.IsMultiUser = false;
                _cloudInfo.IsShared = false;
                _cloudInfo.IsCacheable = true;
                _cloudInfo.SupportedType = GetCloudSupportType();
            }
            return _cloudInfo;
        }
    }
}

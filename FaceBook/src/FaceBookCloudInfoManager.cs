/*
 * Describes the Facebook cloud to the framework with a fixed name, a type number, sharing and
 * caching flags, and the upper-cased list of accepted image and video extensions, which the
 * up/download client also reads.
 */
using System;
using CloudCore;
using CloudCore.Impl;

namespace FaceBook
{
    public class FaceBookCloudInfoManager : CloudInfoManager
    {
        /// <summary>
        /// Comma-separated and mixed case; GetCloudSupportType upper-cases it, so "mp4" is reported
        /// as "MP4".
        /// </summary>
        private static string _cloudSupportType = "GIF,JPG,PNG,PSD,TIF,JP2,IFF,WBMP,XBM,BMP,"
                + "3g2,3gp,3gpp,asf,avi,dat,divx,dv,f4v,flv,m2ts,m4v,mkv,mod,mov,mp4,mpe,mpeg,mpeg4,mpg,mts,nsv,ogm,ogv,qt,tod,ts,vob,wmv";
        public static string GetCloudSupportType()
        {
            return _cloudSupportType.ToUpper();
        }

        #region Implement CloudInfoManagerInterface Interface

        public override CloudInfo GetCloudInfo()
        {
            // Built once and kept in _cloudInfo; later calls return that same object.
            if (_cloudInfo == null)
            {
                _cloudInfo = new CloudInfo();
                _cloudInfo.CloudName = "Facebook";
                _cloudInfo.CloudType = 4;
                _cloudInfo.IsMultiUser = false;
                _cloudInfo.IsShared = true;
                _cloudInfo.IsCacheable = false;
                _cloudInfo.SupportedType = FaceBookCloudInfoManager.GetCloudSupportType();
            }

            return _cloudInfo;
        }

        #endregion
    }
}

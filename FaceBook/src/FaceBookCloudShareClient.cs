/*
 * Facebook sharing client that uses the base request flow with the Facebook URL factory and
 * parser, but takes its privacy choices from FaceBookCloudDataConvert instead of a request.
 */
using CloudCore;
using CloudCore.Data;
using CloudCore.Util;
using CloudCore.SessionDB;
using CloudCore.Impl;
using FaceBook.Data;

namespace FaceBook
{
    public class FaceBookCloudShareClient : CloudShareClient
    {
        public FaceBookCloudShareClient(CloudSessionDataBase csdbV)
            : base(csdbV, new FaceBookCloudUrlFactory(), new FaceBookCloudResultDataParse())
        {
        }

        public override CloudPrivacyInfo[] GetAllPrivacyInfo()
        {
            return FaceBookCloudDataConvert.GetAllPrivacyInfo();
        }
    }
}

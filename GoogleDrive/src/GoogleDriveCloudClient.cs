/*
 * Builds a Drive client on the CloudCore base by plugging in the Drive URL factory and result
 * parser. It remembers the real root folder id learned from GetSuperRootFolder, so IsSuperRootId
 * matches both the generic root id and that id. Quota is computed from the about-info response,
 * which GetAboutInfo fetches synchronously through the base session.
 */
using System;

using CloudCore.Data;
using CloudCore.Util;
using CloudCore.Impl;
using CloudCore.SessionDB;

namespace GoogleDrive
{
    public class GoogleDriveCloudClient : CloudClient
    {
        //Google drive有不同的superroot，在client中作保留(GetSuperRootFolder, IsSuperRootId)
        private string _superRootId = CloudItemInfo.RootID;

        public GoogleDriveCloudClient(CloudSessionDataBase csdbV)
            : base(csdbV, new GoogleDriveCloudUrlFactory(), new GoogleDriveCloudResultDataParse())
        { }

        public override CloudItemInfo GetSuperRootFolder()
        {
            CloudItemInfo result = base.GetSuperRootFolder();

            if (result != null)
            {
                _superRootId = result.Id;
            }

            return result;
        }
        public override bool IsSuperRootId(string itemIdV)
        {
            bool result = base.IsSuperRootId(itemIdV);

            if(!result)
            {
                // Fallback checked only when the base test fails.
                result = _superRootId.Equals(itemIdV);
            }

            return result;
        }
        public override CloudUserQuotaInfo GetUserQuotaInfo()
        {
            GoogleDrive.Data.GoogleDriveCloudAboutInfo aboutInfo = this.GetAboutInfo();
            CloudUserQuotaInfo quotaInfo = null;

            if (aboutInfo != null)
            {
                quotaInfo = new CloudUserQuotaInfo();

                quotaInfo.QuotaTotal = long.Parse(aboutInfo.quotaBytesTotal);
                // Space used in the trash counts as used: total 100, used 40, trash 10 gives used
                // 50 and surplus 50. long.Parse throws if any field is missing or non-numeric.
                quotaInfo.QuotaUsed = long.Parse(aboutInfo.quotaBytesUsed) + long.Parse(aboutInfo.quotaBytesUsedInTrash);
                quotaInfo.QuotaSurplus = quotaInfo.QuotaTotal - quotaInfo.QuotaUsed;
            }

            return quotaInfo;
        }

        public override SupportSameFileName IsSupportSameFileName()
        {
            return SupportSameFileName.SUPPORT_SAME_FILE_NAME_UPLOAD;
        }

        public GoogleDrive.Data.GoogleDriveCloudAboutInfo GetAboutInfo()
        {
            // When no URL is produced, result stays null and is passed to the deserializer as
            // null.
            CloudUrlData cud = GoogleDriveCloudUrlFactory.GetAboutInfoUrl(_csdb);
            string result = null;

            if (cud != null)
            {
                result = _cssion.GetResponseDataSync(cud);
            }

            return CloudJSONDeserializer.GetDeserialize<GoogleDrive.Data.GoogleDriveCloudAboutInfo>(result);
        }
    }
}

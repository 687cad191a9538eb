/*
 * Facebook version of the generic cloud client. It reuses the base request flow with the Facebook
 * URL factory and result parser, remembers the super-root id the server reports, reports quota
 * without a request, and retries item-detail lookups that fail with a 400 error. IsSuperRootId
 * only recognises the server's own id after GetSuperRootFolder has returned an item; until then
 * only the base check and CloudItemInfo.RootID match.
 */
using System;
using CloudCore;
using CloudCore.Impl;
using CloudCore.Util;
using CloudCore.Data;
using FaceBook.Data;
using CloudCore.SessionDB;
using System.Threading;

namespace FaceBook
{
	public class FaceBookCloudClient: CloudClient
	{
        /// <summary>
        /// Starts as CloudItemInfo.RootID and is replaced by the id from GetSuperRootFolder
        /// whenever that call returns a non-null item.
        /// </summary>
        private string _superRootId = CloudItemInfo.RootID;

        public FaceBookCloudClient(CloudSessionDataBase csdbV)
            : base(csdbV, new FaceBookCloudUrlFactory(), new FaceBookCloudResultDataParse())
        {
        }

        public override CloudItemInfo GetSuperRootFolder()
        {
            CloudItemInfo cii = base.GetSuperRootFolder();
            if (cii != null) this._superRootId = cii.Id;
            return cii;
        }

        public override bool IsSuperRootId(string itemIdV)
        {
            bool isSuperRoot = base.IsSuperRootId(itemIdV);
            if (!isSuperRoot) isSuperRoot = this._superRootId.Equals(itemIdV);
            return isSuperRoot;
        }

        public override CloudUserQuotaInfo GetUserQuotaInfo()
        {
            // No request is made: every quota field is -1 whatever the session holds.
            CloudUserQuotaInfo qi = new CloudUserQuotaInfo();
            qi.QuotaSurplus = -1;
            qi.QuotaTotal = -1;
            qi.QuotaUsed = -1;
            return qi;
        }

        /// <summary>
        /// Retries only on a CloudException with "400": it waits 3 seconds and tries
        /// again, up to four tries in all, then is rethrown as ConnectionInvalidRedirect. Other
        /// CloudExceptions are rethrown, and a reply that parses to no item gives null.
        /// </summary>
        public override CloudItemInfo GetItemDetail(string itemIdV)
        {
            CloudItemInfo ret = null;
            int j = 0;
            while (true)
            {
                try
                {
                    CloudUrlData cud = _cufi.GetItemDetailUrl(_csdb, itemIdV);

                    string result = null;

                    // When the URL factory returns no request data, result stays null and is still
                    // handed to the parser.
                    if (cud != null)
                    {
                        result = _cssion.GetResponseDataSync(cud);
                    }

                    ret = _crdpi.GetParseItemInfo(result);

                    break;
                }
                catch (CloudException e)
                {
                    if (e.Message.Contains("400"))
                    {
                        if (j <= 2)
                        {
                            Thread.Sleep(3000);
                        }
                        else
                        {
                            throw new CloudException(CloudException.CloudErrorCode.ConnectionInvalidRedirect, e.Message, e);
                        }
                    }
                    else throw;
                }
                // Only reached after a 400 that slept, because success breaks out of the loop. j
                // counts retries already made, so j = 0, 1 and 2 sleep, and the fourth failure, at
                // j = 3, throws.
                j++;
            }

            return ret;
        }
	}
}

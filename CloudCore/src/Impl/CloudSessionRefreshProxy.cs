/*
 * Wraps CloudSession.SendSync with a single retry: on a 401 it asks the connect to refresh the
 * shared session object, rewrites parameter values that held the old token, and resends.
 */
using CloudCore.Util;
using CloudCore.SessionDB;

namespace CloudCore.Impl
{
    /// <summary>
    /// A request refused for an expired token (401) is sent once more after the connect has
    /// refreshed the session, with the old token replaced by the new one.
    /// </summary>
    public class CloudSessionRefreshProxy : CloudSession
    {
        protected CloudConnectInterface _connect;
        protected CloudSessionDataBase _csdb;

        public CloudSessionRefreshProxy(CloudConnectInterface connectV, CloudSessionDataBase csdbV)
        {
            _connect = connectV;
            _csdb = csdbV;
        }

        protected override string SendSync(CloudUrlData urlDataV)
        {
            // Captured before sending, since a successful refresh changes _csdb.Token; a null
            // _csdb gives a null token and so no retry.
            string oldToken = _csdb == null ? null : _csdb.Token;
            try
            {
                return base.SendSync(urlDataV);
            }
            catch (CloudException ce)
            {
                // An empty old token is also excluded because string.Replace rejects an empty
                // value to search for.
                if (ce.GetCloudErrorCode() != CloudException.CloudErrorCode.CLOUD_PROTOCOL_401
                    || _connect == null || string.IsNullOrEmpty(oldToken)
                    || !_connect.RefreshSessionDb(_csdb))
                {
                    throw;
                }
            }
            if (urlDataV.RequestUrlParameters != null)
            {
                foreach (CloudUrlParameter cup in urlDataV.RequestUrlParameters)
                {
                    if (cup.Value != null)
                    {
                        cup.Value = cup.Value.Replace(oldToken, _csdb.Token);
                    }
                }
            }
            // Not guarded: a second failure, even another 401, goes straight to the caller.
            return base.SendSync(urlDataV);
        }
    }
}

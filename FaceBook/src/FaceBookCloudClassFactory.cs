/*
 * Hands out the Facebook versions of the connect, client, share, up/download and info-manager
 * objects. Each one is built on its first request and the same instance is returned afterwards.
 * Every object except the info manager gets a back-reference to this factory, and the up/download
 * client also gets its own result parser. Because instances are cached per factory, the session
 * passed to a client getter is only used on the first call; later calls with another session still
 * return the object built first.
 */
using CloudCore;
using CloudCore.Impl;
using CloudCore.SessionDB;

namespace FaceBook
{
	public class FaceBookCloudClassFactory: CloudClassFactoryInterface
	{
        /// <summary>
        /// Lazy cache fields, one per product. Each stays null until its getter runs, and nothing
        /// here resets them.
        /// </summary>
        private FaceBookCloudConnect _connect;
        private FaceBookCloudClient _client;
        private FaceBookCloudShareClient _shareClient;
        private FaceBookCloudUpDownloadClient _upDownloadClient;
        private CloudInfoManagerInterface _infoManager;

        #region Implement CloudClassFactoryInterface Interface
        public CloudConnectInterface GetCloudConnect()
        {
            if (_connect == null)
			{
                _connect = new FaceBookCloudConnect(new FaceBookCloudUrlFactory());
                _connect.SetCloudClassFactory(this);
			}
            return _connect;
        }

        public CloudClientInterface GetCloudClient(CloudSessionDataBase csdbV)
        {
            if (_client == null)
			{
                _client = new FaceBookCloudClient(csdbV);
                _client.SetCloudClassFactory(this);
			}
            return _client;
        }

        public CloudInfoManagerInterface GetCloudInfoManager()
        {
            if(_infoManager == null)
            {
                _infoManager = new FaceBookCloudInfoManager();
            }
            return _infoManager;
        }

        public CloudUpDownloadClientInterface GetCloudUpDownloadClient(CloudSessionDataBase csdbV)
        {
            if (_upDownloadClient == null)
            {
                _upDownloadClient = new FaceBookCloudUpDownloadClient(csdbV);
                _upDownloadClient.SetCloudClassFactory(this);
                _upDownloadClient.SetResultDataParse(new FaceBookCloudResultDataParse());
            }

            return _upDownloadClient;
        }

        public CloudShareClientInterface GetCloudShareClient(CloudSessionDataBase csdbV)
        {
            if (_shareClient == null)
            {
                _shareClient = new FaceBookCloudShareClient(csdbV);
                _shareClient.SetCloudClassFactory(this);
            }

            return _shareClient;
        }
        #endregion

        /// <summary>
        /// Unlike GetCloudConnect, this builds a new connect on every call, does not cache it and
        /// attaches no factory. The OAuth resolver uses it for the code exchange.
        /// </summary>
        public static FaceBookCloudConnect GetStaticCloudConnect()
        {
            return new FaceBookCloudConnect(new FaceBookCloudUrlFactory());
        }
	}
}

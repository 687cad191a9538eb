/*
 * Supplies the Google Drive objects behind the core interfaces, creating each on first request and
 * returning the cached one after that. Each created object is handed this factory, which is how
 * the connect object reaches the info manager for its dialog strings. The session argument matters
 * only on the first call to a client getter; later calls ignore it and return the cached client.
 * No share client exists, so that getter returns null and callers must check for it.
 */
using CloudCore;
using CloudCore.SessionDB;

namespace GoogleDrive
{
    /// <summary>
    /// 每個 Get 方法只建立一次物件，之後傳回同一個
    /// </summary>
    public class GoogleDriveCloudClassFactory : CloudClassFactoryInterface
    {
        private GoogleDriveCloudConnect _connect;
        private GoogleDriveCloudClient _client;
        private GoogleDriveCloudUpDownloadClient _upDownloadClient;
        private CloudInfoManagerInterface _infoManager;

        public CloudConnectInterface GetCloudConnect()
        {
            if (_connect == null)
            {
                _connect = new GoogleDriveCloudConnect(new GoogleDriveCloudUrlFactory());
                _connect.SetCloudClassFactory(this);
            }
            return _connect;
        }

        public CloudClientInterface GetCloudClient(CloudSessionDataBase csdbV)
        {
            if (_client == null)
            {
                _client = new GoogleDriveCloudClient(csdbV);
                _client.SetCloudClassFactory(this);
            }
            return _client;
        }

        //Google Drive 沒有共享客戶端
        public CloudShareClientInterface GetCloudShareClient(CloudSessionDataBase csdbV)
        {
            return null;
        }

        public CloudUpDownloadClientInterface GetCloudUpDownloadClient(CloudSessionDataBase csdbV)
        {
            if (_upDownloadClient == null)
            {
                _upDownloadClient = new GoogleDriveCloudUpDownloadClient(csdbV);
                _upDownloadClient.SetCloudClassFactory(this);
                // Replies to transfers are parsed by the Drive result parser, which is attached
                // before the client is first returned.
                _upDownloadClient.SetResultDataParse(new GoogleDriveCloudResultDataParse());
            }
            return _upDownloadClient;
        }

        public CloudInfoManagerInterface GetCloudInfoManager()
        {
            if (_infoManager == null)
            {
                _infoManager = new GoogleDriveCloudInfoManager();
            }
            return _infoManager;
        }

        /// <summary>
        /// 每次傳回新的連線物件 (登入視窗用來交換令牌)
        /// </summary>
        public static GoogleDriveCloudConnect GetStaticCloudConnect()
        {
            // Unlike GetCloudConnect, this object is not cached and no factory is attached to it.
            return new GoogleDriveCloudConnect(new GoogleDriveCloudUrlFactory());
        }
    }
}

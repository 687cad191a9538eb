/*
 * Builds the SkyDrive implementations behind the generic cloud interfaces and hands them out
 * lazily. The instance getters each create their object on the first call, link it back to this
 * factory through SetCloudClassFactory where shown, and keep it in a private field, so later calls
 * return that same object. The static getters instead build a fresh connect or client on every
 * call. The client getter uses one of those static connects to back its session refresher.
 */
using CloudCore.Impl;
using CloudCore.SessionDB;
using CloudCore;
using SkyDrive;

namespace CloudCore
{
    /// <summary>
    /// Cloud 类创建工厂
    /// </summary>
    public class CloudClassFactory : CloudClassFactoryInterface
    {
        /// <summary>
        /// 获取云连接类
        /// </summary>
        /// <returns>返回云连接类</returns>
        public CloudConnectInterface GetCloudConnect()
        {
            if (_connect == null)
            {
                // The connect gets its own URL factory. It is then given this factory so that its
                // GetString can reach the info manager for the dialog texts.
                _connect = new SkyDrive.SkyDriveCloudConnect(new SkyDrive.SkyDriveCloudUrlFactory());
                _connect.SetCloudClassFactory(this);
            }
            return _connect;
        }

        /// <summary>
        /// 获取云客户端
        /// </summary>
        /// <returns>返回云客户端类</returns>
        public CloudClientInterface GetCloudClient(CloudSessionDataBase csdbV)
        {
            // Only the first csdbV passed is used. Once _client exists, later calls return it
            // unchanged whatever session they pass.
            if (_client == null)
            {
                _client = new SkyDrive.SkyDriveCloudClient(csdbV);
                _client.SetCloudClassFactory(this);
                // The refresh proxy is built over a separate connect from GetStaticCloudConnect,
                // not over the cached _connect, so this path never creates _connect.
                _client.SetCloudSession(new CloudCore.Impl.CloudSessionRefreshProxy(GetStaticCloudConnect(), csdbV));
            }
            return _client;
        }

        /// <summary>
        /// 获取分享云客户端
        /// </summary>
        /// <returns>返回分享云客户端类</returns>
        public CloudShareClientInterface GetCloudShareClient(CloudSessionDataBase csdbV)
        {
            return null;
        }

        /// <summary>
        /// 获取上下传云客户端
        /// </summary>
        /// <returns>返回上下传客户端类</returns>
        public CloudUpDownloadClientInterface GetCloudUpDownloadClient(CloudSessionDataBase csdbV)
        {
            // As with the client, the first csdbV wins and later sessions are ignored once the
            // object exists.
            if (_upDownloadClient == null)
            {
                _upDownloadClient = new SkyDrive.SkyDriveCloudUpDownloadClient(csdbV);
                _upDownloadClient.SetCloudClassFactory(this);
                // This client receives its result parser through a setter, whereas
                // SkyDriveCloudClient gets one in its base constructor.
                _upDownloadClient.SetResultDataParse(new SkyDrive.SkyDriveCloudResultDataParse());
            }
            return _upDownloadClient;
        }

        /// <summary>
        /// 获取云信息管理器
        /// </summary>
        /// <returns>返回云信息管理器</returns>
        public CloudInfoManagerInterface GetCloudInfoManager()
        {
            // The info manager takes no session and is not linked back to the factory.
            if (_infoManager == null)
            {
                _infoManager = new SkyDrive.SkyDriveCloudInfoManager();
            }
            return _infoManager;
        }




        /// <summary>
        /// 创建新的云连接类
        /// </summary>
        public static SkyDriveCloudConnect GetStaticCloudConnect()
        {
            // Returns a new object on each call. Unlike GetCloudConnect, this method does not call
            // SetCloudClassFactory on it.
            return new SkyDriveCloudConnect(new SkyDriveCloudUrlFactory());
        }

        /// <summary>
        /// 创建新的云客户端
        /// </summary>
        /// <param name="csdbV">会话基类</param>
        public static SkyDriveCloudClient GetStaticCloudClient(CloudSessionDataBase csdbV)
        {
            return new SkyDriveCloudClient(csdbV);
        }
    

        /// <summary>
        /// Caches for the instance getters above. Each stays null until its getter first runs.
        /// </summary>
        private SkyDriveCloudConnect _connect = null;
        private SkyDriveCloudClient _client = null;
        private SkyDriveCloudUpDownloadClient _upDownloadClient = null;
        private CloudInfoManagerInterface _infoManager = null;
    }
}

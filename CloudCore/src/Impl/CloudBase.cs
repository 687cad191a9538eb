/*
 * Holds a class factory and a session database that callers set, and hands out cloud service
 * objects built by that factory. The info manager and connect objects come from the factory alone.
 * The client, share client and up/download client are built with the stored session database
 * passed in. Each service getter returns null while no factory is set, so SetCloudClassFactory
 * must run first.
 */
namespace CloudCore.Impl
{
    public class CloudBase : CloudBaseInterface
    {
        /// <summary>
        /// Set by SetCloudClassFactory; every service getter checks it for null before calling it.
        /// </summary>
        protected CloudClassFactoryInterface _classFactory;
        /// <summary>
        /// Not checked for null here; the three client getters pass it to the factory as it stands.
        /// </summary>
        protected SessionDB.CloudSessionDataBase _csdb;
        #region 参数对象获取方法
        public void SetCloudClassFactory(CloudClassFactoryInterface classFactory)
        {
            this._classFactory = classFactory;
        }
        public CloudClassFactoryInterface GetCloudClassFactory()
        {
            return this._classFactory;
        }
        public void SetCloudSessionDataBase(SessionDB.CloudSessionDataBase csdb)
        {
            this._csdb = csdb;
        }
        public SessionDB.CloudSessionDataBase GetCloudSessionDataBase()
        {
            return this._csdb;
        }

        public CloudInfoManagerInterface GetCloudInfoManager()
        {
            CloudInfoManagerInterface manager = null;
            if (this._classFactory != null)
            {
                manager = this._classFactory.GetCloudInfoManager();
            }
            return manager;
        }
        public CloudConnectInterface GetCloudConnect()
        {
            CloudConnectInterface client = null;
            if (this._classFactory != null)
            {
                client = this._classFactory.GetCloudConnect();
            }
            return client;
        }
        /// <summary>
        /// Uses whichever session database is set at call time, so setting another one later only
        /// affects clients obtained afterwards.
        /// </summary>
        public CloudClientInterface GetCloudClient()
        {
            CloudClientInterface client = null;
            if (this._classFactory != null)
            {
                client = this._classFactory.GetCloudClient(this._csdb);
            }
            return client;
        }
        public CloudShareClientInterface GetCloudShareClient()
        {
            CloudShareClientInterface client = null;
            if (this._classFactory != null)
            {
                client = this._classFactory.GetCloudShareClient(this._csdb);
            }
            return client;
        }
        public CloudUpDownloadClientInterface GetCloudUpDownloadClient()
        {
            CloudUpDownloadClientInterface client = null;
            if (this._classFactory != null)
            {
                client = this._classFactory.GetCloudUpDownloadClient(this._csdb);
            }
            return client;
        } 
        #endregion
    }
}

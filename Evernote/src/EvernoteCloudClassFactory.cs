/*
 * Creates Evernote's connect, client and info manager lazily and caches each on the factory
 * instance; the connect is handed the factory back, and the share and up/download clients are
 * always null.
 */
using CloudCore;
using CloudCore.Impl;
using CloudCore.SessionDB;

namespace Evernote
{
    /// <summary>
    /// The only way out to the internal EvernoteCloudConnect. Evernote has no share or
    /// up/download client.
    /// </summary>
    public class EvernoteCloudClassFactory : CloudClassFactoryInterface
    {
        private EvernoteCloudConnect _connect;
        private CloudClientInterface _client;
        private CloudInfoManager _infoManager;

        public CloudConnectInterface GetCloudConnect()
        {
            if (_connect == null)
            {
                _connect = new EvernoteCloudConnect(new EvernoteCloudUrlFactory());
                _connect.SetCloudClassFactory(this);
            }
            return _connect;
        }

        public CloudClientInterface GetCloudClient(CloudSessionDataBase csdbV)
        {
            if (_client == null)
            {
                // Cached on the first call: a later call with another session still returns the
                // client built for the first session.
                _client = GetStaticCloudClient(csdbV);
            }
            return _client;
        }

        /// <summary>
        /// Callers must handle null here and from GetCloudUpDownloadClient.
        /// </summary>
        public CloudShareClientInterface GetCloudShareClient(CloudSessionDataBase csdbV)
        {
            return null;
        }

        public CloudUpDownloadClientInterface GetCloudUpDownloadClient(CloudSessionDataBase csdbV)
        {
            return null;
        }

        public CloudInfoManagerInterface GetCloudInfoManager()
        {
            if (_infoManager == null)
            {
                _infoManager = new CloudInfoManager();
                _infoManager.SetCloudInfo(new CloudInfo() { CloudName = "Evernote", CloudType = 8, SupportedType = "" });
            }
            return _infoManager;
        }

        /// <summary>
        /// A new client for the session: it answers the user info and the notebooks.
        /// </summary>
        public static CloudClientInterface GetStaticCloudClient(CloudSessionDataBase csdbV)
        {
            // Unlike GetCloudClient, each call builds a new client bound to the given session,
            // pairing the Evernote URL factory with its result parser.
            return new CloudClient(csdbV, new EvernoteCloudUrlFactory(), new EvernoteCloudResultDataParse());
        }
    }
}

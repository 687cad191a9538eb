/*
 * Implements the session store interface and keeps a registry path in _registryPath. As written,
 * add, update and delete have empty bodies, and both lookups return an empty string without
 * reading the path.
 */
namespace CloudCore.SessionDB
{
    public class CloudSessionDBRegistryInfo : CloudSessionDBInfoInterface
    {
        private string _registryPath = "";
        public CloudSessionDBRegistryInfo(string registryPath)
        {
            _registryPath = registryPath;
        }

        public void AddCloudSessionDB(string cloudType, string userID, string sessionDBValue)
        {
        }

        public void UpdateCloudSessionDB(string cloudType, string userID, string sessionDBValue)
        {
        }

        public void DeleteCloudSessionDB(string cloudType, string userID)
        {
        }

        public string GetCloudSessionDBValue(string cloudType, string userID)
        {
            return "";
        }

        public string GetDefaultCloudSessionDBValue(string cloudType)
        {
            return "";
        }
    }
}

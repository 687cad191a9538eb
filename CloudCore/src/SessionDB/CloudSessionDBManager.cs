/*
 * Static entry point for saving and loading session data per cloud type and user. The backing
 * store is created by CloudSessionDBInfoFactory from _filePath, either lazily on the first call or
 * explicitly through InitCloudSessionDBInfo. If the factory returns null, writes do nothing and
 * the getters return null. Sessions are stored as their ToString text and rebuilt with
 * CloudSessionDataBase.InitCloudSessionDataBase.
 */
using System;
using System.IO;

namespace CloudCore.SessionDB
{
    public class CloudSessionDBManager
    {
        /// <summary>
        /// Defaults to CloudInfo.ini in the TEMP directory, resolved once when the class is first
        /// used.
        /// </summary>
        public static string _filePath = new DirectoryInfo(System.Environment.GetEnvironmentVariable("TEMP")).FullName + "\\CloudInfo.ini";
        public static CloudSessionDBInfoInterface _csdbii = null;
        
        /// <summary>
        /// A null or empty path keeps the current one. Each call replaces the store object, so call
        /// this before any other method to use a different file.
        /// </summary>
        public static void InitCloudSessionDBInfo(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                _filePath = filePath;
            }
            _csdbii = CloudSessionDBInfoFactory.GetCloudSessionDBInfo(_filePath);
        }

        public static void AddSessionDB(string cloudType, string userID, CloudSessionDataBase sessionDB)
        {
            if (_csdbii == null)
            {
                InitCloudSessionDBInfo(_filePath);
            }
            if (_csdbii != null)
            {
                _csdbii.AddCloudSessionDB(cloudType, userID, sessionDB.ToString());
            }
        }

        public static void UpdateSessionDB(string cloudType, string userID, CloudSessionDataBase sessionDB)
        {
            if (_csdbii == null)
            {
                InitCloudSessionDBInfo(_filePath);
            }
            if (_csdbii != null)
            {
                _csdbii.UpdateCloudSessionDB(cloudType, userID, sessionDB.ToString());
            }
        }

        public static void DeleteSessionDB(string cloudType, string userID)
        {
            if (_csdbii == null)
            {
                InitCloudSessionDBInfo(_filePath);
            }
            if (_csdbii != null)
            {
                _csdbii.DeleteCloudSessionDB(cloudType, userID);
            }
        }

        /// <summary>
        /// An empty userID returns null without touching the store. Lookup or parse failures are
        /// written to the console and also yield null.
        /// </summary>
        public static CloudSessionDataBase GetSessionDB(string cloudType, string userID)
        {
            CloudSessionDataBase csdb = null;
            if (!string.IsNullOrEmpty(userID))
            {
                if (_csdbii == null)
                {
                    InitCloudSessionDBInfo(_filePath);
                }
                if (_csdbii != null)
                {
                    try
                    {
                        string value = _csdbii.GetCloudSessionDBValue(cloudType, userID);
                        csdb = CloudSessionDataBase.InitCloudSessionDataBase(value);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
            }

            return csdb;
        }
        
        /// <summary>
        /// Works like GetSessionDB but reads the cloud type's default entry, so no user is needed.
        /// </summary>
        public static CloudSessionDataBase GetDefaultSessionDB(string cloudType)
        {
            CloudSessionDataBase csdb = null;
            if (_csdbii == null)
            {
                InitCloudSessionDBInfo(_filePath);
            }
            if (_csdbii != null)
            {
                try
                {
                    string value = _csdbii.GetDefaultCloudSessionDBValue(cloudType);
                    csdb = CloudSessionDataBase.InitCloudSessionDataBase(value);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
            return csdb;
        }
    }
}

/*
 * Minimal user record with id and name. It serves as the from owner of an item and is extended by
 * SkyDriveCloudUserInfo.
 */
using System;

namespace SkyDrive.Data
{
    /// <summary>
    /// SkyDrive 基础User对象
    /// </summary>
    [Serializable]
    public class SkyDriveCloudUserBase
    {
        public String id
        {
            get;
            set;
        }
        public String name
        {
            get;
            set;
        }
    }
}

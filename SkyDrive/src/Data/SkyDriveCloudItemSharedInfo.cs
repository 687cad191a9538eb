/*
 * Holds the sharing access value of an item, read from its shared_with object.
 */
using System;

namespace SkyDrive.Data
{
    /// <summary>
    /// SkyDrive 基础Item分享对象
    /// </summary>
    [Serializable]
    public class SkyDriveCloudItemSharedInfo
    {
        public String access
        {
            get;
            set;
        }
    }
}

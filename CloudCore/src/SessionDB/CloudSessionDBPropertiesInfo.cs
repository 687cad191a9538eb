/*
 * Stores encoded session strings in an INI-style file, one entry per cloud type and user, in the
 * file's default section under the key cloudType + "_" + userID. Each method opens and parses the
 * whole file through CloudPropertiesInfo, reads or changes that one entry, and for writes saves
 * the whole file back. No state is kept between calls except the path. Values are Base64-encoded
 * on write and decoded on read.
 */
using System;
using System.Collections.Generic;
using CloudCore.Util;

namespace CloudCore.SessionDB
{
    /// <summary>
    /// 会话信息数据库.Properties格式文件信息(自定义权限认证库)
    /// </summary>
    public class CloudSessionDBPropertiesInfo : CloudSessionDBInfoInterface
    {
        /// <summary>
        /// 会话信息数据库.Properties格式文件路径
        /// </summary>
        private string _filePath = "";

        /// <summary>
        /// 默认构造函数
        /// </summary>
        /// <param name="filePath">会话信息数据库.Properties格式文件路径</param>
        public CloudSessionDBPropertiesInfo(string filePath)
        {
            _filePath = filePath;
        }

        /// <summary>
        /// 添加云会话数据库实例
        /// </summary>
        /// <param name="cloudType">云类型</param>
        /// <param name="userID">所属用户ID</param>
        /// <param name="sessionDBValue">会话数据库数值</param>
        public void AddCloudSessionDB(string cloudType, string userID, string sessionDBValue)
        {
            // OpenRead swallows read errors, so a missing file gives an empty store here. Saving
            // it then creates the file with just this entry.
            CloudPropertiesInfo cloudProperties = CloudPropertiesInfo.OpenRead(this._filePath);
            if (cloudProperties != null)
            {
                sessionDBValue = CloudSessionDBInfoStringEdit.EncodingDBStr(sessionDBValue);
                // The key is, for example, "box_42" for cloud type "box" and user "42". An
                // existing entry is overwritten, so adding and updating behave the same.
                cloudProperties.AddDefaultPropertiesValue(cloudType + "_" + userID, sessionDBValue);
                cloudProperties.Save();
            }
        }

        /// <summary>
        /// 更新云会话数据库实例
        /// </summary>
        /// <param name="cloudType">云类型</param>
        /// <param name="userID">所属用户ID</param>
        /// <param name="sessionDBValue">会话数据库数值</param>
        public void UpdateCloudSessionDB(string cloudType, string userID, string sessionDBValue)
        {
            CloudPropertiesInfo cloudProperties = CloudPropertiesInfo.OpenRead(this._filePath);
            if (cloudProperties != null)
            {
                sessionDBValue = CloudSessionDBInfoStringEdit.EncodingDBStr(sessionDBValue);
                cloudProperties.AddDefaultPropertiesValue(cloudType + "_" + userID, sessionDBValue);
                cloudProperties.Save();
            }
        }

        /// <summary>
        /// 删除云会话数据库实例
        /// </summary>
        /// <param name="cloudType">云类型</param>
        /// <param name="userID">所属用户ID</param>
        public void DeleteCloudSessionDB(string cloudType, string userID)
        {
            CloudPropertiesInfo cloudProperties = CloudPropertiesInfo.OpenRead(this._filePath);
            if (cloudProperties != null)
            {
                // Removing an entry that does not exist is a no-op, but the file is still
                // rewritten.
                cloudProperties.RemoveDefaultProperties(cloudType + "_" + userID);
                cloudProperties.Save();
            }
        }

        /// <summary>
        /// 根据给定云类型和用户ID，获取相应缓存的session值。
        /// 如果无，则返回null
        /// </summary>
        /// <param name="cloudType">给定云类型</param>
        /// <param name="userID">给定用户ID</param>
        /// <returns>session值</returns>
        public string GetCloudSessionDBValue(string cloudType, string userID)
        {
            string sessionDB = "";

            CloudPropertiesInfo cloudProperties = CloudPropertiesInfo.OpenRead(this._filePath);
            if (cloudProperties != null)
            {
                // A missing key yields null here; DecodingDBStr turns that into an empty string,
                // so callers receive "" for an absent session.
                sessionDB = cloudProperties.GetDefaultPropertiesValue(cloudType + "_" + userID);
                sessionDB = CloudSessionDBInfoStringEdit.DecodingDBStr(sessionDB);
            }

            return sessionDB;
        }

        /// <summary>
        /// 获取本地默认的会话数据库值
        /// </summary>
        /// <param name="cloudType">云文件类型</param>
        /// <returns></returns>
        public string GetDefaultCloudSessionDBValue(string cloudType)
        {
            string sessionDB = "";
            CloudPropertiesInfo cloudProperties = CloudPropertiesInfo.OpenRead(this._filePath);
            if (cloudProperties != null)
            {
                // Only the default section is searched; entries in other sections are never
                // returned.
                Dictionary<string, string> subProperties = cloudProperties.GetAllDefaultSubProperties();
                if (subProperties != null && subProperties.Count > 0)
                {
                    foreach (KeyValuePair<string, string> kv in subProperties)
                    {
                        // The first key with the prefix wins, in dictionary enumeration order.
                        // With several users stored for one type, which one comes back depends on
                        // that order. A longer type name can also match: prefix "box_" matches the
                        // key "box_x_7".
                        if (kv.Key.StartsWith(cloudType + "_"))
                        {
                            sessionDB = kv.Value;
                            break;
                        }
                    }
                }

                // When nothing matched, sessionDB is still "" and decodes to "".
                sessionDB = CloudSessionDBInfoStringEdit.DecodingDBStr(sessionDB);
            }

            return sessionDB;
        }
    }
}

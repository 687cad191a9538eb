/*
 * Turns SkyDrive JSON responses into the generic CloudCore data types. Each parsing method first
 * writes the raw response to the console. It then deserializes the text with CloudJSONDeserializer
 * into one of the Data classes and converts the result through SkyDriveCloudDataConvert, returning
 * null when deserialization gives null. The root variants forward to the general methods with an
 * empty parent id, and each result depends only on the response text. Delete and upload results
 * are judged from the body text or the returned id.
 */
using System;
using CloudCore;
using CloudCore.Impl;
using CloudCore.Util;
using CloudCore.Data;

namespace SkyDrive
{
    /// <summary>
    /// SkyDrive返回数据类
    /// </summary>
    public class SkyDriveCloudResultDataParse : CloudResultDataParseInterface
    {
        public CloudCore.Data.CloudUserInfo GetParseUserInfo(string resultDataV)
        {
            System.Console.WriteLine("[SkyDrive测试：]" + resultDataV);
            Data.SkyDriveCloudUserInfo sdcui = CloudJSONDeserializer.GetDeserialize<Data.SkyDriveCloudUserInfo>(resultDataV);
            if (sdcui == null)
            {
                return null;
            }
            return Data.SkyDriveCloudDataConvert.UserInfoConvert(sdcui);
        }

        public CloudCore.Data.CloudUserQuotaInfo GetParseUserQuotaInfo(string resultDataV)
        {
            System.Console.WriteLine("[SkyDrive测试：]" + resultDataV);
            Data.SkyDriveCloudUserQuotaInfo sdcqi = CloudJSONDeserializer.GetDeserialize<Data.SkyDriveCloudUserQuotaInfo>(resultDataV);
            CloudUserQuotaInfo cuqi = null;
            if(sdcqi != null)
            {
                cuqi = new CloudUserQuotaInfo();
                cuqi.QuotaTotal = sdcqi.GetQuotaByte();
                cuqi.QuotaSurplus = sdcqi.GetAvailableByte();
                // Used space is derived from the other two values. For example, quota "100" and
                // available "30" give 100 - 30 = 70, and a null or empty value counts as 0 through
                // the helpers.
                cuqi.QuotaUsed = cuqi.QuotaTotal - cuqi.QuotaSurplus;
            }
            return cuqi;
        }

        /// <summary>
        /// Reads the same item JSON shape as GetParseItemInfo and converts it the same way.
        /// </summary>
        public CloudCore.Data.CloudItemInfo GetParseSuperRootItemInfo(string resultDataV)
        {
            System.Console.WriteLine("[SkyDrive测试：]" + resultDataV);
            Data.SkyDriveCloudItemInfo sdcii = CloudJSONDeserializer.GetDeserialize<Data.SkyDriveCloudItemInfo>(resultDataV);
            if (sdcii == null)
            {
                return null;
            }
            return Data.SkyDriveCloudDataConvert.ItemInfoConvert(sdcii);
        }

        /// <summary>
        /// 解析返回的根目录信息
        /// </summary>
        /// <returns>返回目录信息</returns>
        public CloudCore.Data.CloudItemInfo GetParseRootItemInfo(string resultDataV)
        {
            return GetParseItemInfo(resultDataV);
        }

        /// <summary>
        /// 解析返回的Item信息
        /// </summary>
        /// <returns>返回Item信息</returns>
        public CloudCore.Data.CloudItemInfo GetParseItemInfo(string resultDataV)
        {
            System.Console.WriteLine("[SkyDrive测试：]" + resultDataV);
            Data.SkyDriveCloudItemInfo sdcii = CloudJSONDeserializer.GetDeserialize<Data.SkyDriveCloudItemInfo>(resultDataV);
            if (sdcii == null)
            {
                return null;
            }
            return Data.SkyDriveCloudDataConvert.ItemInfoConvert(sdcii);
        }

        public CloudCore.Data.CloudItemInfo GetParseItemInfo(string parentItemIdV, string resultDataV)
        {
            return GetParseItemInfo(resultDataV);
        }

        /// <summary>
        /// 解析所有根目录文集夹信息
        /// </summary>
        /// <param name="resultDataV">要解析的字符串</param>
        /// <returns>返回根目录文集夹信息</returns>
        public CloudCore.Data.CloudItemInfo[] GetParseAllRootFoldersInfo(string resultDataV)
        {
            return GetParseAllFoldersInfo("", resultDataV);
        }

        /// <summary>
        /// 解析所有文集夹信息
        /// </summary>
        /// <param name="resultDataV">要解析的字符串</param>
        /// <returns>返回文集夹信息</returns>
        public CloudCore.Data.CloudItemInfo[] GetParseAllFoldersInfo(string parentItemIdV, string resultDataV)
        {
            System.Console.WriteLine("[SkyDrive测试：]" + resultDataV);
            // A listing arrives as an object whose data array holds the items and whose paging
            // holds previous and next. Only data is converted here, so one call covers the one
            // page in that text.
            Data.SkyDriveCloudItemCollData sdciCollData = CloudJSONDeserializer.GetDeserialize<Data.SkyDriveCloudItemCollData>(resultDataV);
            if (sdciCollData == null)
            {
                return null;
            }
            Data.SkyDriveCloudItemInfo[] sdci_arr = sdciCollData.data;
            // The folder list passes true to ItemInfoArrayConvert, the file list passes false, and
            // the general item list passes no flag.
            return Data.SkyDriveCloudDataConvert.ItemInfoArrayConvert(sdci_arr, true);
        }

        /// <summary>
        /// 解析所有根目录文件信息
        /// </summary>
        /// <param name="resultDataV">要解析的字符串</param>
        /// <returns>返回根目录文件信息</returns>
        public CloudCore.Data.CloudItemInfo[] GetParseAllRootFilesInfo(string resultDataV)
        {
            return GetParseAllFilesInfo("", resultDataV);
        }

        /// <summary>
        /// 解析所有文件信息
        /// </summary>
        /// <param name="resultDataV">要解析的字符串</param>
        /// <returns>返回文件信息</returns>
        public CloudCore.Data.CloudItemInfo[] GetParseAllFilesInfo(string parentItemIdV, string resultDataV)
        {
            System.Console.WriteLine("[SkyDrive测试：]" + resultDataV);
            Data.SkyDriveCloudItemCollData sdciCollData = CloudJSONDeserializer.GetDeserialize<Data.SkyDriveCloudItemCollData>(resultDataV);
            if (sdciCollData == null)
            {
                return null;
            }
            Data.SkyDriveCloudItemInfo[] sdci_arr = sdciCollData.data;
            // Same path as the folder list except for the false flag.
            return Data.SkyDriveCloudDataConvert.ItemInfoArrayConvert(sdci_arr, false);
        }

        /// <summary>
        /// 解析所有根目录信息
        /// </summary>
        /// <param name="resultDataV">要解析的字符串</param>
        /// <returns>返回根目录信息</returns>
        public CloudCore.Data.CloudItemInfo[] GetParseAllRootItemsInfo(string resultDataV)
        {
            return GetParseAllItemsInfo("", resultDataV);
        }

        /// <summary>
        /// 解析所有项信息
        /// </summary>
        /// <param name="resultDataV">要解析的字符串</param>
        /// <returns>返回项信息</returns>
        public CloudCore.Data.CloudItemInfo[] GetParseAllItemsInfo(string parentItemIdV, string resultDataV)
        {
            System.Console.WriteLine("[SkyDrive测试：]" + resultDataV);
            Data.SkyDriveCloudItemCollData sdciCollData = CloudJSONDeserializer.GetDeserialize<Data.SkyDriveCloudItemCollData>(resultDataV);
            if (sdciCollData == null)
            {
                return null;
            }
            Data.SkyDriveCloudItemInfo[] sdci_arr = sdciCollData.data;
            return Data.SkyDriveCloudDataConvert.ItemInfoArrayConvert(sdci_arr);
        }

        /// <summary>
        /// 解析删除返回的信息
        /// </summary>
        /// <param name="resultDataV">要解析的字符串</param>
        /// <returns>返回解析信息</returns>
        public bool GetParseDeleteResultInfo(string resultDataV)
        {
            System.Console.WriteLine("[SkyDrive测试：]" + resultDataV);
            // Success means an empty body: "" gives true, and any text, even a single space, gives
            // false.
            if (resultDataV.Length < 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 解析上传返回的信息
        /// </summary>
        /// <param name="resultDataV">要解析的字符串</param>
        /// <returns>返回解析信息</returns>
        public string GetParseUploadResultInfo(string resultDataV)
        {
            System.Console.WriteLine("[SkyDrive上传返回测试：]" + resultDataV);
            Data.SkyDriveCloudItemInfo sdcii = CloudJSONDeserializer.GetDeserialize<Data.SkyDriveCloudItemInfo>(resultDataV);
            // Returns the new item's id, or the empty string when the body does not deserialize.
            String strId = "";
            if(sdcii != null)
            {
                strId = sdcii.id;
            }
            return strId;
        }

        /// <summary>
        /// 解析下载返回的信息
        /// </summary>
        /// <param name="resultDataV">要解析的字符串</param>
        /// <returns>返回解析信息</returns>
        public static Data.ItemReallyLink GetParseDownloadReallyLink(string resultDataV)
        {
            // Static, so SkyDriveCloudClient.GetItemReallyLink calls it without an instance. The
            // reply is deserialized into ItemReallyLink, whose only field is location.
            System.Console.WriteLine("[SkyDrive上传返回测试：]" + resultDataV);
            return CloudJSONDeserializer.GetDeserialize<Data.ItemReallyLink>(resultDataV);
        }
    }
}

/*
 * Turns raw Drive JSON response strings into CloudCore user, quota and item types for the base
 * client. Each method logs the raw payload to the console and deserializes it with
 * CloudJSONDeserializer into a Drive data shape. Item results then go through
 * GoogleDriveCloudDataConvert with a kind filter that fits the call: FOLDER, FILE or ALL. Root
 * variants delegate with an empty parent id, and parent ids are never used in parsing. Null or
 * unparsable input yields null, except for the delete and upload results.
 */
using System;
using System.Linq;
using CloudCore.Impl;
using CloudCore.Data;
using CloudCore.Util;

namespace GoogleDrive
{
    public class GoogleDriveCloudResultDataParse : CloudResultDataParseInterface
    {
        public CloudUserInfo GetParseUserInfo(string resultDataV)
        {
            // Every parse method writes the full response body to the console.
            Console.WriteLine("[GoogleDrive]" + resultDataV);

            GoogleDrive.Data.GoogleDriveCloudUserInfo gdcuiInfo = CloudJSONDeserializer.GetDeserialize<GoogleDrive.Data.GoogleDriveCloudUserInfo>(resultDataV);
            CloudUserInfo cuiResult = null;

            if (gdcuiInfo != null)
            {
                cuiResult = new CloudUserInfo();

                cuiResult.Id = gdcuiInfo.id;

                // Without a display name, the email fills Name, FirstName and LastName alike.
                if (!string.IsNullOrEmpty(gdcuiInfo.name))
                {
                    cuiResult.Name = gdcuiInfo.name;
                    cuiResult.FirstName = gdcuiInfo.given_name;
                    cuiResult.LastName = gdcuiInfo.family_name;
                }
                else
                {
                    cuiResult.Name = gdcuiInfo.email;
                    cuiResult.FirstName = gdcuiInfo.email;
                    cuiResult.LastName = gdcuiInfo.email;
                }
                cuiResult.Gender = gdcuiInfo.gender;
            }

            return cuiResult;
        }
        public CloudUserQuotaInfo GetParseUserQuotaInfo(string resultDataV)
        {
            Console.WriteLine("[GoogleDrive]" + resultDataV);

            GoogleDrive.Data.GoogleDriveCloudAboutInfo gdcubInfo = CloudJSONDeserializer.GetDeserialize<GoogleDrive.Data.GoogleDriveCloudAboutInfo>(resultDataV);
            CloudUserQuotaInfo cuqiResult = null;

            if (gdcubInfo != null)
            {
                cuqiResult = new CloudUserQuotaInfo();

                // Same arithmetic as GoogleDriveCloudClient.GetUserQuotaInfo: trash counts toward
                // used, and long.Parse throws on missing or non-numeric fields.
                cuqiResult.QuotaTotal = long.Parse( gdcubInfo.quotaBytesTotal);
                cuqiResult.QuotaUsed = long.Parse(gdcubInfo.quotaBytesUsed) + long.Parse(gdcubInfo.quotaBytesUsedInTrash);
                cuqiResult.QuotaSurplus = cuqiResult.QuotaTotal - cuqiResult.QuotaUsed;
            }

            return cuqiResult;
        }
        public CloudItemInfo GetParseSuperRootItemInfo(string resultDataV)
        {
            Console.WriteLine("[GoogleDrive]" + resultDataV);

            CloudItemInfo ciiResult = null;

            if (string.IsNullOrEmpty(resultDataV)) { return ciiResult; }

            // Tells an about response from a single item by searching the raw text for its
            // "drive#about" kind string; the about response's rootFolderId becomes the root item's
            // id.
            if (resultDataV.Contains("\"drive#about\""))
            {
                GoogleDrive.Data.GoogleDriveCloudAboutInfo gdcubInfo = CloudJSONDeserializer.GetDeserialize<GoogleDrive.Data.GoogleDriveCloudAboutInfo>(resultDataV);
                if (gdcubInfo != null)
                {
                    ciiResult = new CloudItemInfo();
                    ciiResult.Id = gdcubInfo.rootFolderId;
                    ciiResult.IsFolder = true;
                    ciiResult.Name = gdcubInfo.name;
                }
            }
            else
            {
                GoogleDrive.Data.GoogleDriveCloudItemInfo gdciiInfo = CloudJSONDeserializer.GetDeserialize<GoogleDrive.Data.GoogleDriveCloudItemInfo>(resultDataV);
                if (gdciiInfo != null)
                {
                    // May still be null, because ItemInfoConvert drops trashed items.
                    ciiResult = GoogleDrive.Data.GoogleDriveCloudDataConvert.ItemInfoConvert(gdciiInfo, CloudItemInfo.CloudItemType.ALL);
                }
            }

            return ciiResult;
        }
        public CloudItemInfo GetParseRootItemInfo(string resultDataV)
        {
            return GetParseItemInfo(resultDataV);
        }
        /// <summary>
        /// The parent id is ignored; parsing depends only on the response body.
        /// </summary>
        public CloudItemInfo GetParseItemInfo(string parentItemIdV, string resultDataV)
        {
            return GetParseItemInfo(resultDataV);
        }
        public CloudItemInfo GetParseItemInfo(string resultDataV)
        {
            Console.WriteLine("[GoogleDrive]" + resultDataV);

            GoogleDrive.Data.GoogleDriveCloudItemInfo gdciiInfo = CloudJSONDeserializer.GetDeserialize<GoogleDrive.Data.GoogleDriveCloudItemInfo>(resultDataV);
            CloudItemInfo ciiResult = null;

            if (gdciiInfo != null)
            {
                ciiResult = GoogleDrive.Data.GoogleDriveCloudDataConvert.ItemInfoConvert(gdciiInfo, CloudItemInfo.CloudItemType.ALL);
            }

            return ciiResult;
        }
        public CloudItemInfo[] GetParseAllRootFoldersInfo(string resultDataV)
        {
            // An empty parent id is passed, but it has no effect on the result.
            return GetParseAllFoldersInfo("", resultDataV);
        }
        public CloudItemInfo[] GetParseAllFoldersInfo(string parentItemIdV, string resultDataV)
        {
            Console.WriteLine("[GoogleDrive]" + resultDataV);

            GoogleDrive.Data.GoogleDriveCloudItemCollInfo gdciiInfo = CloudJSONDeserializer.GetDeserialize<GoogleDrive.Data.GoogleDriveCloudItemCollInfo>(resultDataV);
            CloudItemInfo[] ciiResult = null;

            // A missing or empty items list gives null rather than an empty array.
            if (gdciiInfo != null && gdciiInfo.items != null && gdciiInfo.items.Length > 0)
            {
                // Only non-trashed folders are kept, so the array can be empty even when items
                // were returned.
                ciiResult = GoogleDrive.Data.GoogleDriveCloudDataConvert.ItemInfoArrayConvert(gdciiInfo.items, CloudItemInfo.CloudItemType.FOLDER);
            }

            return ciiResult;
        }
        public CloudItemInfo[] GetParseAllRootFilesInfo(string resultDataV)
        {
            return GetParseAllFilesInfo("", resultDataV);
        }
        public CloudItemInfo[] GetParseAllFilesInfo(string parentItemIdV, string resultDataV)
        {
            Console.WriteLine("[GoogleDrive]" + resultDataV);

            GoogleDrive.Data.GoogleDriveCloudItemCollInfo gdciiInfo = CloudJSONDeserializer.GetDeserialize<GoogleDrive.Data.GoogleDriveCloudItemCollInfo>(resultDataV);
            CloudItemInfo[] ciiResult = null;

            if (gdciiInfo != null && gdciiInfo.items != null && gdciiInfo.items.Length > 0)
            {
                // Only non-trashed files are kept.
                ciiResult = GoogleDrive.Data.GoogleDriveCloudDataConvert.ItemInfoArrayConvert(gdciiInfo.items, CloudItemInfo.CloudItemType.FILE);
            }

            return ciiResult;
        }
        public CloudItemInfo[] GetParseAllRootItemsInfo(string resultDataV)
        {
            return GetParseAllItemsInfo("", resultDataV);
        }
        public CloudItemInfo[] GetParseAllItemsInfo(string parentItemIdV, string resultDataV)
        {
            Console.WriteLine("[GoogleDrive]" + resultDataV);

            GoogleDrive.Data.GoogleDriveCloudItemCollInfo gdciiInfo = CloudJSONDeserializer.GetDeserialize<GoogleDrive.Data.GoogleDriveCloudItemCollInfo>(resultDataV);
            CloudItemInfo[] ciiResult = null;

            if (gdciiInfo != null && gdciiInfo.items != null && gdciiInfo.items.Length > 0)
            {
                // Files and folders are both kept; only trashed items are removed.
                ciiResult = GoogleDrive.Data.GoogleDriveCloudDataConvert.ItemInfoArrayConvert(gdciiInfo.items, CloudItemInfo.CloudItemType.ALL);
            }

            return ciiResult;
        }
        public bool GetParseDeleteResultInfo(string resultDataV)
        {
            Console.WriteLine("[GoogleDrive]" + resultDataV);

            // Success is signalled by an empty body, and null also counts as success; any returned
            // text, such as an error payload, means failure.
            if (string.IsNullOrEmpty(resultDataV)) { return true; }
            else { return false; }
        }
        public string GetParseUploadResultInfo(string resultDataV)
        {
            Console.WriteLine("[GoogleDrive]" + resultDataV);

            GoogleDrive.Data.GoogleDriveCloudItemInfo gdciiInfo = CloudJSONDeserializer.GetDeserialize<GoogleDrive.Data.GoogleDriveCloudItemInfo>(resultDataV);
            string result = "";

            // The id of the uploaded item is returned, or an empty string when the response does
            // not deserialize.
            if (gdciiInfo != null) { result = gdciiInfo.id; }

            return result;
        }
    }
}

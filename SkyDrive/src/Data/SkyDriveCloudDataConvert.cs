/*
 * Converts the SkyDrive data objects for users, items and tokens into the provider-neutral
 * CloudCore types used elsewhere. Every public method returns null for null input instead of
 * throwing. Item conversion first runs InitCloudItemType to set Type and IsFolder. The filtered
 * overloads pair GetFolderCount with the filtered single-item ItemInfoConvert, so the output array
 * is sized exactly to the matching items. Timestamps are re-rendered through
 * GetStandardDateTimeStr so every converted item carries the same string format.
 */
using System;

using CloudCore.SessionDB;
using CloudCore.Data;

namespace SkyDrive.Data
{
    public class SkyDriveCloudDataConvert
    {
        #region UserInfo
        /// <summary>
        /// Copies the profile fields one to one; the underscored source names map onto the
        /// CloudCore property names.
        /// </summary>
        public static CloudUserInfo UserInfoConvert(SkyDriveCloudUserInfo sdcuiV)
        {
            CloudUserInfo cdcui = null;
            if (sdcuiV != null)
            {
                cdcui = new CloudUserInfo();
                cdcui.Id = sdcuiV.id;
                cdcui.Name = sdcuiV.name;
                cdcui.FirstName = sdcuiV.first_name;
                cdcui.LastName = sdcuiV.last_name;
                cdcui.Gender = sdcuiV.gender;
                cdcui.Link = sdcuiV.link;
                cdcui.UpdatedTime = sdcuiV.updated_time;
            }
            return cdcui;
        }
        #endregion
        #region ItemInfo
        /// <summary>
        /// The item kind is set first by InitCloudItemType, and then the edit flags are built.
        /// IS_SUB_ITEM is added only when parent_id is non-empty, and IS_CAN_UPDATE is added for
        /// every item. Count and Size come from the source object's GetCount and GetSize.
        /// </summary>
        public static CloudItemInfo ItemInfoConvert(SkyDriveCloudItemInfo sdciiV)
        {
            CloudItemInfo cdcidV = null;
            if (sdciiV != null)
            {
                cdcidV = new CloudItemInfo();
                InitCloudItemType(cdcidV, sdciiV.type);
                cdcidV.Id = sdciiV.id;
                cdcidV.Name = sdciiV.name;
                cdcidV.Description = sdciiV.description;
                cdcidV.ParentId = sdciiV.parent_id;
                cdcidV.Count = sdciiV.GetCount();
                cdcidV.Link = sdciiV.link;
                cdcidV.EditType = (string.IsNullOrEmpty(sdciiV.parent_id) ? cdcidV.EditType : cdcidV.EditType | CloudItemInfo.IS_SUB_ITEM);
                cdcidV.EditType |= CloudItemInfo.IS_CAN_UPDATE;
                cdcidV.CreatedTime = GetStandardDateTimeStr(sdciiV.created_time);
                cdcidV.UpdatedTime = GetStandardDateTimeStr(sdciiV.updated_time);
                cdcidV.Source = sdciiV.source;
                cdcidV.Size = sdciiV.GetSize();
            }
            return cdcidV;
        }
        public static CloudItemInfo ItemInfoConvert(SkyDriveCloudItemInfo sdciiV, bool isGetFolderV)
        {
            CloudItemInfo cdcidV = null;
            if (sdciiV != null)
            {
                // Returns null when the item's kind does not match the request. A "photo" item
                // with isGetFolderV true gives false != true, so it is skipped; a "folder" with
                // isGetFolderV false is skipped the same way. The type must be non-null here,
                // since Equals is called on it.
                if((sdciiV.type.Equals("folder") || sdciiV.type.Equals("album")) != isGetFolderV)
                {
                    return null;
                }
                cdcidV = new CloudItemInfo();
                InitCloudItemType(cdcidV, sdciiV.type);
                cdcidV.Id = sdciiV.id;
                cdcidV.Name = sdciiV.name;
                cdcidV.Description = sdciiV.description;
                cdcidV.ParentId = sdciiV.parent_id;
                cdcidV.Count = sdciiV.GetCount();
                cdcidV.Link = sdciiV.link;
                cdcidV.EditType = (string.IsNullOrEmpty(sdciiV.parent_id) ? cdcidV.EditType : cdcidV.EditType | CloudItemInfo.IS_SUB_ITEM);
                cdcidV.EditType |= CloudItemInfo.IS_CAN_UPDATE;
                cdcidV.CreatedTime = GetStandardDateTimeStr(sdciiV.created_time);
                cdcidV.UpdatedTime = GetStandardDateTimeStr(sdciiV.updated_time);
                cdcidV.Source = sdciiV.source;
                cdcidV.Size = sdciiV.GetSize();
            }
            return cdcidV;
        }
        /// <summary>
        /// Keeps one output slot per input, in the same order; a null element becomes a null entry
        /// because ItemInfoConvert returns null for it.
        /// </summary>
        public static CloudItemInfo[] ItemInfoArrayConvert(SkyDriveCloudItemInfo[] sdciiArrV)
        {
            CloudItemInfo[] cdciiArr = null;
            if (sdciiArrV != null)
            {
                cdciiArr = new CloudItemInfo[sdciiArrV.Length];
                int index = 0;
                foreach (SkyDriveCloudItemInfo sdciiTV in sdciiArrV)
                {
                    cdciiArr[index] = ItemInfoConvert(sdciiTV);
                    index++;
                }
            }
            return cdciiArr;
        }
        public static CloudItemInfo[] ItemInfoArrayConvert(SkyDriveCloudItemInfo[] sdciiArrV, bool isGetFolderV)
        {
            CloudItemInfo[] cdciiArr = null;
            if (sdciiArrV != null)
            {
                // Counts matches first so the array has no empty tail. For example, 5 items with 2
                // folders and isGetFolderV false give 5 - 2 = 3 slots, filled by the items
                // ItemInfoConvert does not reject. When nothing matches, null is returned rather
                // than an empty array. This count and the filter in ItemInfoConvert test the same
                // two type strings, which keeps index within the array bounds.
                int folderCountT = GetFolderCount(sdciiArrV);
                folderCountT = isGetFolderV ? folderCountT : (sdciiArrV.Length - folderCountT);
                if(folderCountT > 0)
                {
                    cdciiArr = new CloudItemInfo[folderCountT];
                    int index = 0;
                    CloudItemInfo cdciiT;
                    foreach (SkyDriveCloudItemInfo sdciiT in sdciiArrV)
                    {
                        cdciiT = ItemInfoConvert(sdciiT, isGetFolderV);
                        if(cdciiT != null)
                        {
                            cdciiArr[index] = cdciiT;
                            index++;
                        }
                    }
                }
            }
            return cdciiArr;
        }
        #endregion
        #region CloudSessionDBToken
        /// <summary>
        /// expires_in and token_type have no dedicated properties, so they are stored as named
        /// extra parameters on the session.
        /// </summary>
        public static CloudSessionDataBase CloudSessionConvert(SkyDriveCloudTokenInfo sdctiV)
        {
            CloudSessionDataBase cdcsdbV = null;
            if (sdctiV != null)
            {
                cdcsdbV = new CloudSessionDataBase();
                cdcsdbV.Token = sdctiV.access_token;
                cdcsdbV.Scope = sdctiV.scope;
                cdcsdbV.RefreshToken = sdctiV.refresh_token;
                cdcsdbV.AddParameter("expires_in", sdctiV.expires_in);
                cdcsdbV.AddParameter("token_type", sdctiV.token_type);
            }
            return cdcsdbV;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Items other than "folder" or "album" get IsFolder false and keep whatever Type a new
        /// CloudItemInfo starts with.
        /// </summary>
        private static CloudItemInfo InitCloudItemType(CloudItemInfo ciiV, string typeV)
        {
            if(typeV.Equals("folder"))
            {
                ciiV.Type = CloudItemInfo.CloudItemType.FOLDER;
                ciiV.IsFolder = true;
                return ciiV;
            }
            else if(typeV.Equals("album"))
            {
                ciiV.Type = CloudItemInfo.CloudItemType.ALBUM;
                ciiV.IsFolder = true;
                return ciiV;
            }
            ciiV.IsFolder = false;
            return ciiV;
        }

        private static int GetFolderCount(SkyDriveCloudItemInfo[] sdciiArrV)
        {
            int folderCountT = 0;
            if (sdciiArrV != null)
            {
                foreach (SkyDriveCloudItemInfo sdciiT in sdciiArrV)
                {
                    if (sdciiT.type.Equals("folder") || sdciiT.type.Equals("album"))
                    {
                        folderCountT++;
                    }
                }
            }
            return folderCountT;
        }
        /// <summary>
        /// TryParse assigns dt even when parsing fails, so the DateTime.Now starting value never
        /// survives: null or unparseable input yields DateTime.MinValue. The result is formatted
        /// with the current culture's default pattern.
        /// </summary>
        private static string GetStandardDateTimeStr(string oldDateTimeStrV)
        {
            DateTime dt = DateTime.Now;
            DateTime.TryParse(oldDateTimeStrV,out dt);
            return dt.ToString();
        }
        #endregion
    }
}

/*
 * Turns raw reply text into CloudCore objects for the CloudShareResultDataParseInterface contract.
 * Each method logs the text to the console, deserializes it with CloudJSONDeserializer into a
 * FaceBook.Data class and passes the result to FaceBookCloudDataConvert. Single-item methods
 * choose the class by inspecting the text: a "privacy" key means an album, otherwise an
 * "embed_html" key means a video, otherwise a photo. The instance keeps the logged-in user's id
 * from GetParseUserInfo and uses it to filter friend lists, so user info must be parsed on the
 * same instance first.
 */
using CloudCore;
using CloudCore.Impl;
using CloudCore.Util;
using System;
using CloudCore.Data;
using FaceBook.Data;

namespace FaceBook
{
    public class FaceBookCloudResultDataParse : CloudShareResultDataParseInterface
    {
        //当前登陆用户的UserId
        private string userId = "";
        
        //解析用户信息
        public CloudUserInfo GetParseUserInfo(string resultDataV)
        {
            Console.WriteLine("[Facebook]" + resultDataV);
            FaceBookCloudUserInfo fbcuiV = CloudJSONDeserializer
                .GetDeserialize<FaceBookCloudUserInfo>(resultDataV);
            CloudUserInfo cuiV = null;
            if (fbcuiV != null)
            {
                // A null deserialization returns null and leaves userId unchanged. Otherwise
                // userId is overwritten with this id, which GetParseAllFriendListInfo later uses
                // to drop the user's own lists.
                cuiV = new CloudUserInfo();
                cuiV.Id = fbcuiV.id;
                cuiV.Name = fbcuiV.name;
                cuiV.FirstName = fbcuiV.first_name;
                cuiV.LastName = fbcuiV.last_name;
                cuiV.Gender = fbcuiV.gender;

                //保存当前登陆用户的UserId
                userId = fbcuiV.id;
            }

            return cuiV;
        }

        //解析用户配额信息
        public CloudUserQuotaInfo GetParseUserQuotaInfo(string resultDataV)
        {
            // The reply is not read; every call yields -1 in all three quota fields.
            CloudUserQuotaInfo cuqiV = new CloudUserQuotaInfo();
            cuqiV.QuotaSurplus = -1;
            cuqiV.QuotaTotal = -1;
            cuqiV.QuotaUsed = -1;
            return cuqiV;
        }

        //解析超级Root条目信息
        public CloudItemInfo GetParseSuperRootItemInfo(string resultDataV)
        {
            Console.WriteLine("[Facebook]" + resultDataV);
            FaceBookCloudUserInfo fbcuiV = CloudJSONDeserializer
                .GetDeserialize<FaceBookCloudUserInfo>(resultDataV);
            CloudItemInfo ciiV = new CloudItemInfo();
            // The super root always gets the shared RootID and a fixed Count of 2, whatever the
            // reply says. Only the name comes from the user object, with "Facebook" used when
            // deserialization fails.
            ciiV.Id = CloudItemInfo.RootID;
            ciiV.IsFolder = true;
            ciiV.Count = 2;
            if (fbcuiV != null)
            {
                ciiV.Name = fbcuiV.name;
            }
            else
            {
                ciiV.Name = "Facebook";
            }

            return ciiV;
        }
        //解析Root条目信息
        public CloudItemInfo GetParseRootItemInfo(string resultDataV)
        {
            Console.WriteLine("[Facebook]" + resultDataV);
            // Order matters: privacy is checked first, so a reply carrying both keys is read as an
            // album. Contains throws NullReferenceException if resultDataV is null.
            CloudItemInfo ciiV = null;
            //相册数据
            if (resultDataV.Contains("\"privacy\""))
            {
                FaceBookCloudAlbumInfo fbcaiV = CloudJSONDeserializer
                    .GetDeserialize<FaceBookCloudAlbumInfo>(resultDataV);
                if (fbcaiV != null)
                {
                    ciiV = FaceBookCloudDataConvert.AlbumInfoConvertToItemInfo(fbcaiV);
                }
            }
            //视频数据
            else if (resultDataV.Contains("\"embed_html\""))
            {
                FaceBookCloudVideoInfo fbcviV = CloudJSONDeserializer
                    .GetDeserialize<FaceBookCloudVideoInfo>(resultDataV);
                if (fbcviV != null)
                {
                    ciiV = FaceBookCloudDataConvert.VideoInfoConvertToItemInfo(fbcviV);
                }
            }
            //图片数据
            else 
            {
                // Any reply with neither key, including an error body, is read as a photo.
                FaceBookCloudPhotoInfo fbcpiV = CloudJSONDeserializer
                    .GetDeserialize<FaceBookCloudPhotoInfo>(resultDataV);
                if (fbcpiV != null)
                {
                    ciiV = FaceBookCloudDataConvert.PhotoInfoConvertToItemInfo(fbcpiV);
                }
            }

            return ciiV;
        }

        //解析条目信息
        public CloudItemInfo GetParseItemInfo(string parentItemIdV, string resultDataV)
        {
            Console.WriteLine("[Facebook]" + resultDataV);
            // Same detection as GetParseRootItemInfo. parentItemIdV is not used, so items get the
            // converters' blank ParentId.
            CloudItemInfo ciiV = null;
            //相册数据
            if (resultDataV.Contains("\"privacy\""))
            {
                FaceBookCloudAlbumInfo fbcaiV = CloudJSONDeserializer
                    .GetDeserialize<FaceBookCloudAlbumInfo>(resultDataV);
                if (fbcaiV != null)
                {
                    ciiV = FaceBookCloudDataConvert.AlbumInfoConvertToItemInfo(fbcaiV);
                }
            }
            //视频数据
            else if (resultDataV.Contains("\"embed_html\""))
            {
                FaceBookCloudVideoInfo fbcviV = CloudJSONDeserializer
                    .GetDeserialize<FaceBookCloudVideoInfo>(resultDataV);
                if (fbcviV != null)
                {
                    ciiV = FaceBookCloudDataConvert.VideoInfoConvertToItemInfo(fbcviV);
                }
            }
            //图片数据
            else 
            {
                FaceBookCloudPhotoInfo fbcpiV = CloudJSONDeserializer
                    .GetDeserialize<FaceBookCloudPhotoInfo>(resultDataV);
                if (fbcpiV != null)
                {
                    ciiV = FaceBookCloudDataConvert.PhotoInfoConvertToItemInfo(fbcpiV);
                }
            }

            return ciiV;
        }

        //解析条目信息
        public CloudItemInfo GetParseItemInfo(string resultDataV)
        {
            Console.WriteLine("[Facebook]" + resultDataV);
            // Identical to the two-argument overload, only without the parent id.
            CloudItemInfo ciiV = null;
            //相册数据
            if (resultDataV.Contains("\"privacy\""))
            {
                FaceBookCloudAlbumInfo fbcaiV = CloudJSONDeserializer
                    .GetDeserialize<FaceBookCloudAlbumInfo>(resultDataV);
                if (fbcaiV != null)
                {
                    ciiV = FaceBookCloudDataConvert.AlbumInfoConvertToItemInfo(fbcaiV);
                }
            }
            //视频数据
            else if (resultDataV.Contains("\"embed_html\""))
            {
                FaceBookCloudVideoInfo fbcviV = CloudJSONDeserializer
                    .GetDeserialize<FaceBookCloudVideoInfo>(resultDataV);
                if (fbcviV != null)
                {
                    ciiV = FaceBookCloudDataConvert.VideoInfoConvertToItemInfo(fbcviV);
                }
            }
            //图片数据
            else 
            {
                FaceBookCloudPhotoInfo fbcpiV = CloudJSONDeserializer
                    .GetDeserialize<FaceBookCloudPhotoInfo>(resultDataV);
                if (fbcpiV != null)
                {
                    ciiV = FaceBookCloudDataConvert.PhotoInfoConvertToItemInfo(fbcpiV);
                }
            }

            return ciiV;
        }

        //解析所有Root目录信息
        public CloudItemInfo[] GetParseAllRootFoldersInfo(string resultDataV)
        {
            Console.WriteLine("[Facebook]" + resultDataV);
            // Root folders are the user's albums. The result is null when deserialization fails or
            // the data array is empty.
            FaceBookCloudAlbumCollData fbcacdV = CloudJSONDeserializer
                .GetDeserialize<FaceBookCloudAlbumCollData>(resultDataV);
            if (fbcacdV != null)
            {
                return FaceBookCloudDataConvert.AlbumCollConvertToItemInfoArray(fbcacdV);
            }
            return null;
        }

        //解析所有目录信息
        public CloudItemInfo[] GetParseAllFoldersInfo(string parentItemIdV, string resultDataV)
        {
            Console.WriteLine("[Facebook]" + resultDataV);
            return null;
        }

        //解析所有Root文件信息
        public CloudItemInfo[] GetParseAllRootFilesInfo(string resultDataV)
        {
            Console.WriteLine("[Facebook]" + resultDataV);
            // Root-level files are read as a video collection, so each name ends in ".mp4".
            FaceBookCloudVideoCollData fbcvcdV = CloudJSONDeserializer
                .GetDeserialize<FaceBookCloudVideoCollData>(resultDataV);
            if (fbcvcdV != null)
            {
                return FaceBookCloudDataConvert.VideoCollConvertToItemInfoArray(fbcvcdV);
            }
            return null;
        }

        //解析所有文件信息
        public CloudItemInfo[] GetParseAllFilesInfo(string parentItemIdV, string resultDataV)
        {
            Console.WriteLine("[Facebook]" + resultDataV);
            // Files under a parent are read as a photo collection. parentItemIdV does not affect
            // the result.
            FaceBookCloudPhotoCollData fbcpcdV = CloudJSONDeserializer
                .GetDeserialize<FaceBookCloudPhotoCollData>(resultDataV);
            if (fbcpcdV != null)
            {
                return FaceBookCloudDataConvert.PhotoCollConvertToItemInfoArray(fbcpcdV);
            }
            return null;
        }

        //解析所有Root条目集信息
        public CloudItemInfo[] GetParseAllRootItemsInfo(string resultDataV)
        {
            Console.WriteLine("[Facebook]" + resultDataV);
            // Root items are albums only, the same parse as GetParseAllRootFoldersInfo.
            FaceBookCloudAlbumCollData fbcacdV = CloudJSONDeserializer
                .GetDeserialize<FaceBookCloudAlbumCollData>(resultDataV);
            if (fbcacdV != null)
            {
                return FaceBookCloudDataConvert.AlbumCollConvertToItemInfoArray(fbcacdV);
            }
            return null;
        }

        //解析所有条目集信息
        public CloudItemInfo[] GetParseAllItemsInfo(string parentItemIdV, string resultDataV)
        {
            Console.WriteLine("[Facebook]" + resultDataV);
            // Same photo-collection parse as GetParseAllFilesInfo.
            FaceBookCloudPhotoCollData fbcpcdV = CloudJSONDeserializer
                .GetDeserialize<FaceBookCloudPhotoCollData>(resultDataV);
            if (fbcpcdV != null)
            {
                return FaceBookCloudDataConvert.PhotoCollConvertToItemInfoArray(fbcpcdV);
            }
            return null;
        }

        //解析文件上传后服务器返回的数据
        public string GetParseUploadResultInfo(string resultDataV)
        {
            Console.WriteLine("[Facebook]" + resultDataV);
            // post_id is ignored, and the result is null when deserialization fails.
            FaceBookCloudUploadResultInfo fbcuriV = CloudJSONDeserializer
                .GetDeserialize<FaceBookCloudUploadResultInfo>(resultDataV);
            
            if (fbcuriV != null)
            {
                //服务器没有文件夹Id的概念，这里只有返回一个普通的Id，在取出来判断是不是文件夹
                //不能在GetParseUploadResultInfo返回文件夹ID，因为这样下来无法跟下面的方法统一
                return fbcuriV.id;
            }

            return null;
        }

        //解析文件删除后服务器返回的数据
        public Boolean GetParseDeleteResultInfo(string resultDataV)
        {
            Console.WriteLine("[Facebook]" + resultDataV);
            // Only a null or empty reply counts as a successful delete; any returned text gives
            // false.
            if (string.IsNullOrEmpty(resultDataV))
            {
                return true;
            }
            return false;
        }

        //解析所有好友列表信息
        public CloudFriendListInfo[] GetParseAllFriendListInfo(string resultDataV)
        {
            Console.WriteLine("[Facebook]" + resultDataV);
            FaceBookCloudFriendListCollData fbcflcdV = CloudJSONDeserializer
                .GetDeserialize<FaceBookCloudFriendListCollData>(resultDataV);
            if (fbcflcdV != null)
            {
                // Passes the stored userId, so lists whose id contains userId followed by "_" are
                // dropped. If GetParseUserInfo has not run, userId is empty and any id containing
                // "_" is dropped.
                return FaceBookCloudDataConvert.FriendListCollInfoConvertToFriendList(fbcflcdV, userId);
            }
            return null;
        }

        //解析条目具体好友列表信息
        public CloudFriendListInfo[] GetParseItemFriendListInfo(string itemIdV, string resultDataV)
        {
            Console.WriteLine("[Facebook]" + resultDataV);
            FaceBookCloudPrivacyCollData fbcflcdV = CloudJSONDeserializer
                .GetDeserialize<FaceBookCloudPrivacyCollData>(resultDataV);
            if (fbcflcdV != null && fbcflcdV.data != null && fbcflcdV.data.Length > 0)
            {
                // Only the first privacy entry is read.
                FaceBookCloudPrivacyInfo fbcpiV = fbcflcdV.data[0];
                if (!String.IsNullOrEmpty(fbcpiV.description) && !String.IsNullOrEmpty(fbcpiV.allow))
                {
                    // Pairs ids from allow with names from description by index, so allow "11,22"
                    // with description "A,B" gives (11,A) and (22,B). Empty pieces are removed
                    // before the counts are compared, and unequal counts give null.
                    string[] ids = fbcpiV.allow.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    string[] names = fbcpiV.description.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    if (ids.Length > 0 && ids.Length == names.Length)
                    {
                        CloudFriendListInfo[] cflisV = new CloudFriendListInfo[ids.Length];
                        for (int i = 0; i < ids.Length; i++)
                        {
                            cflisV[i] = new CloudFriendListInfo();
                            cflisV[i].Id = ids[i];
                            cflisV[i].Name = names[i];
                        }
                        return cflisV;
                    }

                }
            }
            return null;
        }

        //解析条目具体权限列表信息
        public CloudPrivacyInfo GetParseItemPrivacyInfo(string itemIdV, string resultDataV)
        {
            Console.WriteLine("[Facebook]" + resultDataV);
            FaceBookCloudPrivacyCollData fbcflcdV = CloudJSONDeserializer
                .GetDeserialize<FaceBookCloudPrivacyCollData>(resultDataV);
            if (fbcflcdV != null && fbcflcdV.data != null && fbcflcdV.data.Length > 0)
            {
                FaceBookCloudPrivacyInfo fbcpiV = fbcflcdV.data[0];
                CloudPrivacyInfo cpiV = null;
                // CUSTOM settings are resolved through the friends field, so "ALL_FRIENDS" yields
                // table entry 1, and friends equal to "SOME_FRIENDS" leaves cpiV null. Any other
                // value is looked up directly, e.g. "everyone" yields entry 0 after upper-casing.
                if ("CUSTOM".Equals(fbcpiV.value))
                {
                    if (!"SOME_FRIENDS".Equals(fbcpiV.friends))
                    {
                        cpiV = FaceBookCloudDataConvert.GetPointPrivacyInfo(fbcpiV.friends);
                    }
                }
                else
                {
                    cpiV = FaceBookCloudDataConvert.GetPointPrivacyInfo(fbcpiV.value);
                }
                return cpiV;
            }
            return null;
        }
    }
}

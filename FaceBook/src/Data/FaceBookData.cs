/*
 * Serializable classes that mirror the reply objects the result parser deserializes (users, friend
 * lists, privacy settings, albums, photos, videos, paging links and upload results), plus a static
 * converter that maps them onto the shared CloudCore types. Every scalar field is kept as a
 * string, so numbers, flags and times are parsed only when a helper or converter reads them. Each
 * collection converter walks the data array in order and calls the matching single-item converter
 * for each entry. The converter also keeps a lazily built, shared table of five privacy options,
 * which both privacy methods read.
 */
using CloudCore.Data;
using System;
using System.Runtime.Serialization.Json;
using System.Web.Script.Serialization;

namespace FaceBook.Data
{
    /// <summary>
    /// Minimal user reference; FaceBookCloudItemBase uses it for the owner in from.
    /// </summary>
    [Serializable]
    public class FaceBookCloudUserBase
    {
        public string id { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// Full profile form. GetParseUserInfo copies id, name, first_name, last_name and gender from
    /// it, and the super-root parse reads only name.
    /// </summary>
    [Serializable]
    public class FaceBookCloudUserInfo : FaceBookCloudUserBase
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string link { get; set; }
        public string gender { get; set; }
        public string locale { get; set; }
        public string verified { get; set; }
        public string updated_time { get; set; }
    }

    [Serializable]
    public class FaceBookCloudFriendListCollData
    {
        /// <summary>
        /// Friend lists in the order received. When this is null or empty, the array converters
        /// return null instead of an empty array.
        /// </summary>
        public FaceBookCloudFriendListInfo[] data { get; set; }

        /// <summary>
        /// Previous and next page links. No converter reads them, so conversion covers only the
        /// entries of this page.
        /// </summary>
        public FaceBookCloudPageInfo paging { get; set; }
    }

    [Serializable]
    public class FaceBookCloudFriendListInfo
    {
        public string id { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// Privacy reply. The parser reads only the first entry of data.
    /// </summary>
    [Serializable]
    public class FaceBookCloudPrivacyCollData 
    {
        public FaceBookCloudPrivacyInfo[] data { get; set; }
    }

    [Serializable]
    public class FaceBookCloudPrivacyInfo
    {
        /// <summary>
        /// value is compared with "CUSTOM" or looked up in the privacy table. For CUSTOM settings,
        /// friends becomes the lookup key. allow and description hold comma-separated ids and
        /// names, which GetParseItemFriendListInfo pairs by position.
        /// </summary>
        public string value { get; set; }
        public string description { get; set; }
        public string allow { get; set; }
        public string friends { get; set; }
    }

    /// <summary>
    /// Fields shared by albums, photos and videos. created_time and updated_time go through
    /// GetStandardDateTimeStr during conversion.
    /// </summary>
    [Serializable]
    public class FaceBookCloudItemBase
    {
        public string id { get; set; }
        public FaceBookCloudUserBase from { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string created_time { get; set; }
        public string updated_time { get; set; }
    }

    [Serializable]
    public class FaceBookCloudAlbumCollData
    {
        public FaceBookCloudAlbumInfo[] data { get; set; }

        public FaceBookCloudPageInfo paging { get; set; }
    }

    [Serializable]
    public class FaceBookCloudAlbumInfo : FaceBookCloudItemBase
    {
        public string cover_photo { get; set; }
        public string link { get; set; }
        public string privacy { get; set; }
        /// <summary>
        /// Kept as text and parsed only by GetCount; the album converter does not carry it into
        /// Count.
        /// </summary>
        public string count { get; set; }
        public string type { get; set; }
        public string can_upload { get; set; }

        /// <summary>
        /// long.Parse throws ArgumentNullException when count is null and FormatException on
        /// non-numeric text, so call this only when the reply carried a count.
        /// </summary>
        public long GetCount()
        {
            return long.Parse(count);
        }

        /// <summary>
        /// Boolean.Parse accepts only "true" or "false", ignoring case and surrounding spaces, and
        /// throws on anything else or on null.
        /// </summary>
        public Boolean GetCanUpload()
        {
            return Boolean.Parse(can_upload);
        }
    }

    [Serializable]
    public class FaceBookCloudPhotoCollData
    {
        public FaceBookCloudPhotoInfo[] data { get; set; }

        public FaceBookCloudPageInfo paging { get; set; }
    }

    [Serializable]
    public class FaceBookCloudPhotoInfo : FaceBookCloudItemBase
    {
        public string icon { get; set; }
        public string picture { get; set; }
        public string source { get; set; }
        public string height { get; set; }
        public string width { get; set; }
        public string link { get; set; }
    }

    [Serializable]
    public class FaceBookCloudVideoCollData
    {
        public FaceBookCloudVideoInfo[] data { get; set; }

        public FaceBookCloudPageInfo paging { get; set; }
    }

    [Serializable]
    public class FaceBookCloudVideoInfo : FaceBookCloudItemBase
    {
        public string picture { get; set; }
        public string embed_html { get; set; }
        public string icon { get; set; }
        public string source { get; set; }
        /// <summary>
        /// Alternative renderings of the video. The converter takes embed_html and source from the
        /// top level and does not read this array.
        /// </summary>
        public FaceBookCloudVideoFormatInfo[] format { get; set; }
    }

    [Serializable]
    public class FaceBookCloudVideoFormatInfo
    {
        public string embed_html { get; set; }
        public string picture { get; set; }
        public string width { get; set; }
        public string height { get; set; }
        public string filter { get; set; }
    }

    [Serializable]
    public class FaceBookCloudPageInfo
    {
        public string previous { get; set; }
        public string next { get; set; }
    }

    [Serializable]
    public class FaceBookCloudUploadResultInfo
    {
        /// <summary>
        /// id is what GetParseUploadResultInfo returns; post_id is not read.
        /// </summary>
        public string id { get; set; }
        public string post_id { get; set; }
    }

    public class FaceBookCloudDataConvert
    {
        /// <summary>
        /// Filled by GetAllPrivacyInfo on first use. The same array and entry objects go to every
        /// caller, so changing an entry affects all later lookups.
        /// </summary>
        private static CloudPrivacyInfo[] _privacyCollInfo;

        /// <summary>
        /// Returns null, not an empty array, when the collection or its data is null or empty.
        /// Otherwise it returns one result per entry in the same order, with null wherever an entry
        /// is null.
        /// </summary>
        public static CloudItemInfo[] AlbumCollConvertToItemInfoArray(FaceBookCloudAlbumCollData albumCollV)
        {
            CloudItemInfo[] ciisV = null;
            if (albumCollV != null && albumCollV.data != null && albumCollV.data.Length > 0)
            {
                ciisV = new CloudItemInfo[albumCollV.data.Length];
                int i = 0;
                foreach (FaceBookCloudAlbumInfo aiV in albumCollV.data)
                {
                    ciisV[i++] = AlbumInfoConvertToItemInfo(aiV);
                }
            }

            return ciisV;
        }

        /// <summary>
        /// Maps an album to a folder item with a blank ParentId and zero Size and Count.
        /// </summary>
        public static CloudItemInfo AlbumInfoConvertToItemInfo(FaceBookCloudAlbumInfo aiV)
        {
            if (aiV == null)
            {
                return null;
            }

            CloudItemInfo ciiV = new CloudItemInfo();
            ciiV.Id = aiV.id;
            ciiV.Name = aiV.name;
            ciiV.Description = aiV.description;
            ciiV.ParentId = "";
            ciiV.Size = 0;
            ciiV.Type = CloudItemInfo.CloudItemType.FOLDER;
            ciiV.Count = 0;
            ciiV.CreatedTime = GetStandardDateTimeStr(aiV.created_time);
            ciiV.UpdatedTime = GetStandardDateTimeStr(aiV.updated_time);
            // These are flag bits of CloudItemInfo. They
            // are OR-ed onto whatever the constructor set.
            ciiV.EditType |= CloudItemInfo.IS_CAN_UPLOAD
                | CloudItemInfo.IS_CAN_UPDATE;

            // Adds the create-folder flag only when can_upload parses as true. A null or empty
            // can_upload leaves EditType unchanged, while text other than true/false makes
            // Boolean.Parse throw.
            ciiV.EditType = (!String.IsNullOrEmpty(aiV.can_upload) && Boolean.Parse(aiV.can_upload)) ? 
                ciiV.EditType | CloudItemInfo.IS_CAN_CREATEFOLDER : ciiV.EditType;

            ciiV.IsFolder = true;
            ciiV.Link = aiV.link;

            return ciiV;
        }

        /// <summary>
        /// Same null/empty and ordering rules as the album array converter.
        /// </summary>
        public static CloudItemInfo[] PhotoCollConvertToItemInfoArray(FaceBookCloudPhotoCollData PhotoCollV)
        {
            CloudItemInfo[] ciisV = null;
            if (PhotoCollV != null && PhotoCollV.data != null && PhotoCollV.data.Length > 0)
            {
                ciisV = new CloudItemInfo[PhotoCollV.data.Length];
                int i = 0;
                foreach (FaceBookCloudPhotoInfo piV in PhotoCollV.data)
                {
                    ciisV[i++] = PhotoInfoConvertToItemInfo(piV);
                }
            }

            return ciisV;
        }

        public static CloudItemInfo PhotoInfoConvertToItemInfo(FaceBookCloudPhotoInfo piV)
        {
            if (piV == null)
            {
                return null;
            }

            CloudItemInfo ciiV = new CloudItemInfo();
            ciiV.Id = piV.id;
            // Falls back to the id when the name is empty and always appends ".jpg", so id "123"
            // with no name gives "123.jpg". The original name, possibly empty, becomes the
            // Description.
            ciiV.Name = (String.IsNullOrEmpty(piV.name) ? (piV.id) : piV.name )+ ".jpg";
            ciiV.Description = piV.name;

            ciiV.ParentId = "";
            ciiV.Size = 0;
            ciiV.Type = CloudItemInfo.CloudItemType.NONE;
            ciiV.Count = 0;
            ciiV.CreatedTime = GetStandardDateTimeStr(piV.created_time);
            ciiV.UpdatedTime = GetStandardDateTimeStr(piV.updated_time);
            ciiV.EditType |= CloudItemInfo.IS_CAN_UPLOAD
                | CloudItemInfo.IS_CAN_UPDATE;
            ciiV.IsFolder = false;
            ciiV.Source = piV.source;
            ciiV.Link = piV.link;

            return ciiV;
        }

        /// <summary>
        /// Same null/empty and ordering rules as the album array converter.
        /// </summary>
        public static CloudItemInfo[] VideoCollConvertToItemInfoArray(FaceBookCloudVideoCollData videoCollV)
        {
            CloudItemInfo[] ciisV = null;
            if (videoCollV != null && videoCollV.data != null && videoCollV.data.Length > 0)
            {
                ciisV = new CloudItemInfo[videoCollV.data.Length];
                int i = 0;
                foreach (FaceBookCloudVideoInfo viV in videoCollV.data)
                {
                    ciisV[i++] = VideoInfoConvertToItemInfo(viV);
                }
            }

            return ciisV;
        }

        public static CloudItemInfo VideoInfoConvertToItemInfo(FaceBookCloudVideoInfo viV)
        {
            if (viV == null)
            {
                return null;
            }

            CloudItemInfo ciiV = new CloudItemInfo();
            ciiV.Id = viV.id;
            // Same fallback as photos but with ".mp4". Unlike photos, Description comes from the
            // description field.
            ciiV.Name = (String.IsNullOrEmpty(viV.name) ? (viV.id) : viV.name) + ".mp4";
            ciiV.Description = viV.description;
            ciiV.ParentId = "";
            ciiV.Size = 0;
            ciiV.Type = CloudItemInfo.CloudItemType.NONE;
            ciiV.Count = 0;
            ciiV.CreatedTime = GetStandardDateTimeStr(viV.created_time);
            ciiV.UpdatedTime = GetStandardDateTimeStr(viV.updated_time);
            ciiV.EditType |= CloudItemInfo.IS_CAN_UPLOAD
                | CloudItemInfo.IS_CAN_UPDATE;
            ciiV.IsFolder = false;
            // Link holds the embed HTML text rather than the link field, and Source holds source.
            ciiV.Link = viV.embed_html;
            ciiV.Source = viV.source;

            return ciiV;
        }

        /// <summary>
        /// Converts every list without filtering and returns null for null or empty input.
        /// </summary>
        public static CloudFriendListInfo[] FriendListCollInfoConvertToFriendList(FaceBookCloudFriendListCollData fbcflcdV)
        {
            CloudFriendListInfo[] cfcV = null;
            if (fbcflcdV != null && fbcflcdV.data != null && fbcflcdV.data.Length > 0)
            {
                cfcV = new CloudFriendListInfo[fbcflcdV.data.Length];
                int i = 0;
                foreach (FaceBookCloudFriendListInfo fbcfliV in fbcflcdV.data)
                {
                    cfcV[i++] = FriendListInfoConvertToFriendList(fbcfliV);
                }
            }
            return cfcV;
        }

        /// <summary>
        /// Makes two passes over data. GetCanUseFriendListCollLength counts the kept lists to size
        /// the array, and then the loop fills it. Both passes must keep the same test; otherwise
        /// the array is either too short and throws IndexOutOfRangeException, or ends with null
        /// slots. Returns null when no list survives.
        /// </summary>
        public static CloudFriendListInfo[] FriendListCollInfoConvertToFriendList(FaceBookCloudFriendListCollData fbcflcdV, string userIdV)
        {
            CloudFriendListInfo[] cfcV = null;
            if (fbcflcdV != null && fbcflcdV.data != null && fbcflcdV.data.Length > 0)
            {
                //算出当圆用户可用的列表长度，这个会考虑过滤其他用户创建的列表
                int len = GetCanUseFriendListCollLength(fbcflcdV, userIdV);
                if (len > 0)
                {
                    cfcV = new CloudFriendListInfo[len];
                    int i = 0;
                    foreach (FaceBookCloudFriendListInfo fbcfliV in fbcflcdV.data)
                    {
                        //ID要不为空，同时列表的ID中要不含有“用户ID_”，这样就把当前用户创建的列表过滤掉了。
                        if (!String.IsNullOrEmpty(fbcfliV.id) && !fbcfliV.id.Contains(userIdV + "_"))
                        {
                            // With userIdV "42", an id "42_7" is skipped and "1007" is kept. An
                            // entry with an empty id is skipped too.
                            cfcV[i++] = FriendListInfoConvertToFriendList(fbcfliV);
                        }
                    }
                }
            }
            return cfcV;
        }

        /// <summary>
        /// Counts with exactly the same condition as the filling loop and returns 0 for null or
        /// empty input.
        /// </summary>
        private static int GetCanUseFriendListCollLength(FaceBookCloudFriendListCollData fbcflcdV, string userIdV)
        {
            int len = 0;
            if (fbcflcdV != null && fbcflcdV.data != null && fbcflcdV.data.Length > 0)
            {
                foreach (FaceBookCloudFriendListInfo fbcfliV in fbcflcdV.data)
                {
                    //ID要不为空，同时列表的ID中要不含有“用户ID_”，这样就把当前用户创建的列表过滤掉了。
                    if (!String.IsNullOrEmpty(fbcfliV.id) && !fbcfliV.id.Contains(userIdV + "_"))
                    {
                        len++;
                    }
                }
            }
            return len;
        }

        public static CloudFriendListInfo FriendListInfoConvertToFriendList(FaceBookCloudFriendListInfo fbcfliV)
        {
            if (fbcfliV == null)
            {
                return null;
            }

            CloudFriendListInfo ciiV = new CloudFriendListInfo();
            ciiV.Id = fbcfliV.id;
            ciiV.Name = fbcfliV.name;

            return ciiV;
        }

        /// <summary>
        /// IdString and IdValue differ only for ALL_FRIENDS/FRIENDS and
        /// FRIENDS_OF_FRIENDS/FRIENDS-OF-FRIENDS, so a lookup accepts either spelling. CUSTOM is
        /// the only entry with IsSomeFriends set, and it maps to SOME_FRIENDS.
        /// </summary>
        public static CloudPrivacyInfo[] GetAllPrivacyInfo()
        {
            if (_privacyCollInfo == null)
            {
                _privacyCollInfo = new CloudPrivacyInfo[5];
                _privacyCollInfo[0] = new CloudPrivacyInfo();
                _privacyCollInfo[0].IdString = "EVERYONE";
                _privacyCollInfo[0].IdValue = "EVERYONE";
                _privacyCollInfo[0].Privacy = CloudItemPrivacyType.EVERYONE;
                _privacyCollInfo[0].IsSomeFriends = false;

                _privacyCollInfo[1] = new CloudPrivacyInfo();
                _privacyCollInfo[1].IdString = "ALL_FRIENDS";
                _privacyCollInfo[1].IdValue = "FRIENDS";
                _privacyCollInfo[1].Privacy = CloudItemPrivacyType.ALL_FRIENDS;
                _privacyCollInfo[1].IsSomeFriends = false;

                _privacyCollInfo[2] = new CloudPrivacyInfo();
                _privacyCollInfo[2].IdString = "FRIENDS_OF_FRIENDS";
                _privacyCollInfo[2].IdValue = "FRIENDS-OF-FRIENDS";
                _privacyCollInfo[2].Privacy = CloudItemPrivacyType.FRIENDS_OF_FRIENDS;
                _privacyCollInfo[2].IsSomeFriends = false;

                _privacyCollInfo[3] = new CloudPrivacyInfo();
                _privacyCollInfo[3].IdString = "SELF";
                _privacyCollInfo[3].IdValue = "SELF";
                _privacyCollInfo[3].Privacy = CloudItemPrivacyType.SELF;
                _privacyCollInfo[3].IsSomeFriends = false;

                _privacyCollInfo[4] = new CloudPrivacyInfo();
                _privacyCollInfo[4].IdString = "CUSTOM";
                _privacyCollInfo[4].IdValue = "CUSTOM";
                _privacyCollInfo[4].Privacy = CloudItemPrivacyType.SOME_FRIENDS;
                _privacyCollInfo[4].IsSomeFriends = true;
            }

            return _privacyCollInfo;
        }

        /// <summary>
        /// Upper-cases the input and returns the first entry whose IdValue or IdString matches. For
        /// example, "friends-of-friends" becomes "FRIENDS-OF-FRIENDS" and returns entry 2. Null or
        /// empty input, or no match, gives null.
        /// </summary>
        public static CloudPrivacyInfo GetPointPrivacyInfo(string privacyIdV)
        {
            if (_privacyCollInfo == null)
            {
                _privacyCollInfo = GetAllPrivacyInfo();
            }

            if (_privacyCollInfo != null && !String.IsNullOrEmpty(privacyIdV))
            {
                foreach (CloudPrivacyInfo cpiV in _privacyCollInfo)
                {
                    privacyIdV = privacyIdV.ToUpper();
                    if (privacyIdV.Equals(cpiV.IdValue) || privacyIdV.Equals(cpiV.IdString))
                    {
                        return cpiV;
                    }
                }
            }

            return null;
        }

        private static string GetStandardDateTimeStr(string oldDateTimeStrV)
        {
            DateTime dtV = DateTime.Now;
            // TryParse uses the current culture and fails on null or unparsable text; in that case
            // the current local time is used. The result is formatted with the current culture's
            // default pattern, so the output depends on machine settings.
            if (!DateTime.TryParse(oldDateTimeStrV, out dtV))
            {
                dtV = DateTime.Now;
            }
            return dtV.ToString();
        }
    }
}

/*
 * Turns Evernote's JSON replies into the shared data types: the user into CloudUserInfo and the
 * notebook list into root-folder CloudItemInfo entries. Every other parse method returns null, or
 * false for a delete, so callers get no item, quota or upload data from Evernote.
 */
using System.Linq;
using CloudCore.Data;
using CloudCore.Impl;
using CloudCore.Util;

namespace Evernote
{
    /// <summary>
    /// Reads the user and the notebooks; Evernote's client answers nothing else.
    /// </summary>
    public class EvernoteCloudResultDataParse : CloudResultDataParseInterface
    {
        /// <summary>
        /// A reply without a user id (a refused token) gives null.
        /// </summary>
        public CloudUserInfo GetParseUserInfo(string resultDataV)
        {
            EvernoteCloudUserInfo user = CloudJSONDeserializer.GetDeserialize<EvernoteCloudUserInfo>(resultDataV);
            if (user == null || string.IsNullOrEmpty(user.id))
            {
                return null;
            }
            CloudUserInfo cui = new CloudUserInfo();
            cui.Id = user.id;
            // The display name falls back to the username when name is null or empty: name "" and
            // username "nb" give Name "nb".
            cui.Name = string.IsNullOrEmpty(user.name) ? user.username : user.name;
            return cui;
        }

        /// <summary>
        /// Notebooks are the root folders.
        /// </summary>
        public CloudItemInfo[] GetParseAllRootFoldersInfo(string resultDataV)
        {
            EvernoteCloudNotebookCollInfo coll = CloudJSONDeserializer.GetDeserialize<EvernoteCloudNotebookCollInfo>(resultDataV);
            // A missing list gives null, while an empty notebooks array gives an empty result
            // array.
            if (coll == null || coll.notebooks == null)
            {
                return null;
            }
            // Each notebook becomes a folder whose Id is its guid and whose ParentId is empty,
            // since notebooks have no parent; the order of the reply is kept.
            return coll.notebooks.Select(n => new CloudItemInfo()
            {
                Id = n.guid,
                Name = n.name,
                ParentId = "",
                IsFolder = true,
                Type = CloudItemInfo.CloudItemType.FOLDER
            }).ToArray();
        }

        /// <summary>
        /// These return null without reading the reply.
        /// </summary>
        public CloudUserQuotaInfo GetParseUserQuotaInfo(string resultDataV) { return null; }
        public CloudItemInfo GetParseSuperRootItemInfo(string resultDataV) { return null; }
        public CloudItemInfo GetParseRootItemInfo(string resultDataV) { return null; }
        public CloudItemInfo GetParseItemInfo(string parentItemIdV, string resultDataV) { return null; }
        public CloudItemInfo GetParseItemInfo(string resultDataV) { return null; }
        public CloudItemInfo[] GetParseAllFoldersInfo(string parentItemIdV, string resultDataV) { return null; }
        public CloudItemInfo[] GetParseAllRootFilesInfo(string resultDataV) { return null; }
        public CloudItemInfo[] GetParseAllFilesInfo(string parentItemIdV, string resultDataV) { return null; }
        public CloudItemInfo[] GetParseAllRootItemsInfo(string resultDataV) { return null; }
        public CloudItemInfo[] GetParseAllItemsInfo(string parentItemIdV, string resultDataV) { return null; }
        /// <summary>
        /// False here cannot be told apart from a refused delete.
        /// </summary>
        public bool GetParseDeleteResultInfo(string resultDataV) { return false; }
        public string GetParseUploadResultInfo(string resultDataV) { return null; }
    }
}

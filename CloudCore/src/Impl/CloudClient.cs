/*
 * Implements every client operation with one pattern. The URL factory builds a request description
 * from the session data in _csdb, the session sends it, and the result parser turns the reply text
 * into user, quota or item objects. Reads go through GetResponseDataSync; create, update and
 * delete go through GetDataSync. Create and update then fetch the item again with GetItemDetail,
 * so callers receive the server's full record. All public operations are virtual, so a subclass
 * can replace any step; the icon lookup here returns nothing and only a cache is kept.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CloudCore.Util;
using CloudCore.Data;
using CloudCore.SessionDB;

namespace CloudCore.Impl
{
    public class CloudClient : CloudBase, CloudClientInterface
    {
        /// <summary>
        /// Every method treats a null request description from this factory as nothing to send.
        /// </summary>
        protected CloudClientUrlFactoryInterface _cufi;
        /// <summary>
        /// Turns reply text into data objects. List, detail and write methods call it even when no
        /// request was made, so the parser decides the result for that case.
        /// </summary>
        protected CloudResultDataParseInterface _crdpi;
        
        protected Icon _userIcon;
        /// <summary>
        /// Can be replaced through SetCloudSession, which ignores null and keeps the current
        /// session.
        /// </summary>
        protected CloudSession _cssion;
        /// <summary>
        /// Per-Id icon cache filled by AddIcon; it takes no lock.
        /// </summary>
        protected Dictionary<string, Icon> _icons = new Dictionary<string, Icon>();

        /// <summary>
        /// Keeps the three collaborators and starts with a fresh session until SetCloudSession
        /// supplies another.
        /// </summary>
        public CloudClient(CloudSessionDataBase csdbV, CloudClientUrlFactoryInterface cufiV, CloudResultDataParseInterface crdpiV)
        {
            _csdb = csdbV;
            _cufi = cufiV;
            _crdpi = crdpiV;
            _cssion = CloudSession.CreateNewInstance();
        }
        
        public void SetCloudSession(CloudSession cssionV)
        {
            if (cssionV != null)
            {
                _cssion = cssionV;
            }
        }

        #region CloudClientInterface 成员

        /// <summary>
        /// With no URL this returns null without a request; otherwise the parser decides the result
        /// from the reply text.
        /// </summary>
        public virtual CloudUserInfo GetUserInfo()
        {
            CloudUrlData urlData = _cufi.GetUserInfoUrl(_csdb);
            if (urlData == null)
            {
                return null;
            }
            string jsonStr = _cssion.GetResponseDataSync(urlData);
            return _crdpi.GetParseUserInfo(jsonStr);
        }

        public virtual CloudUserQuotaInfo GetUserQuotaInfo()
        {
            CloudUrlData urlData = _cufi.GetUserQuotaInfoUrl(_csdb);
            if (urlData == null)
            {
                return null;
            }
            string jsonStr = _cssion.GetResponseDataSync(urlData);
            return _crdpi.GetParseUserQuotaInfo(jsonStr);
        }

        public virtual CloudItemInfo GetSuperRootFolder()
        {
            CloudUrlData urlData = _cufi.GetSuperRootItemUrl(_csdb);
            if (urlData == null)
            {
                return null;
            }
            string jsonStr = _cssion.GetResponseDataSync(urlData);
            return _crdpi.GetParseSuperRootItemInfo(jsonStr);
        }

        /// <summary>
        /// Unlike the user, quota and super-root getters, the list getters still call the parser
        /// when there is no URL, passing null text.
        /// </summary>
        public virtual CloudItemInfo[] GetAllRootFolders()
        {
            CloudUrlData urlData = _cufi.GetAllRootFoldersUrl(_csdb);
            string jsonStr = null;
            if (urlData != null)
            {
                jsonStr = _cssion.GetResponseDataSync(urlData);
            }
            return _crdpi.GetParseAllRootFoldersInfo(jsonStr);
        }
        public virtual CloudItemInfo[] GetAllFolders(string itemIdV)
        {
            CloudUrlData urlData = _cufi.GetAllFoldersUrl(_csdb, itemIdV);
            string jsonStr = null;
            if (urlData != null)
            {
                jsonStr = _cssion.GetResponseDataSync(urlData);
            }
            return _crdpi.GetParseAllFoldersInfo(itemIdV, jsonStr);
        }

        /// <summary>
        /// Overridable default that reports same-name uploads as supported.
        /// </summary>
        public virtual SupportSameFileName IsSupportSameFileName()
        {
            return SupportSameFileName.SUPPORT_SAME_FILE_NAME_UPLOAD;
        }

        public virtual CloudItemInfo[] GetAllRootFiles()
        {
            CloudUrlData urlData = _cufi.GetAllRootFilesUrl(_csdb);
            string jsonStr = null;
            if (urlData != null)
            {
                jsonStr = _cssion.GetResponseDataSync(urlData);
            }
            return _crdpi.GetParseAllRootFilesInfo(jsonStr);
        }
        public virtual CloudItemInfo[] GetAllFiles(string itemIdV)
        {
            CloudUrlData urlData = _cufi.GetAllFilesUrl(_csdb, itemIdV);
            string jsonStr = null;
            if (urlData != null)
            {
                jsonStr = _cssion.GetResponseDataSync(urlData);
            }
            return _crdpi.GetParseAllFilesInfo(itemIdV, jsonStr);
        }

        public virtual CloudItemInfo[] GetAllRootItems()
        {
            CloudUrlData urlData = _cufi.GetAllRootItemsUrl(_csdb);
            string jsonStr = null;
            if (urlData != null)
            {
                jsonStr = _cssion.GetResponseDataSync(urlData);
            }
            return _crdpi.GetParseAllRootItemsInfo(jsonStr);
        }
        
        public virtual CloudItemInfo[] GetAllItems(string itemIdV)
        {
            CloudUrlData urlData = _cufi.GetAllItemsUrl(_csdb, itemIdV);
            string jsonStr = null;
            if (urlData != null)
            {
                jsonStr = _cssion.GetResponseDataSync(urlData);
            }
            return _crdpi.GetParseAllItemsInfo(itemIdV, jsonStr);
        }

        public virtual CloudItemInfo GetItemDetail(string itemIdV)
        {
            CloudUrlData urlData = _cufi.GetItemDetailUrl(_csdb, itemIdV);
            string jsonStr = null;
            if (urlData != null)
            {
                jsonStr = _cssion.GetResponseDataSync(urlData);
            }
            return _crdpi.GetParseItemInfo(jsonStr);
        }

        /// <summary>
        /// The first reply is parsed only for the new Id. The returned item comes from a second
        /// request through GetItemDetail, or is null when parsing yields no item.
        /// </summary>
        public virtual CloudItemInfo CreateRootItem(string itemNameV, string itemDesV)
        {
            CloudUrlData urlData = _cufi.GetCreateRootItemUrlData(_csdb, itemNameV, itemDesV);
            string jsonStr = "";
            if (urlData != null)
            {
                jsonStr = _cssion.GetDataSync(urlData);
            }
            CloudItemInfo cii = _crdpi.GetParseRootItemInfo(jsonStr);
            if (cii != null)
            {
                return GetItemDetail(cii.Id);
            }
            return null;
        }

        public virtual CloudItemInfo CreateItem(string itemIdV, string itemNameV, string itemDesV)
        {
            CloudUrlData urlData = _cufi.GetCreateItemUrlData(_csdb, itemIdV, itemNameV, itemDesV);
            string jsonStr = "";
            if (urlData != null)
            {
                jsonStr = _cssion.GetDataSync(urlData);
            }
            // The parent Id is passed to the parser together with the reply.
            CloudItemInfo cii = _crdpi.GetParseItemInfo(itemIdV, jsonStr);
            if (cii != null)
            {
                return GetItemDetail(cii.Id);
            }
            return null;
        }
        public virtual CloudItemInfo UpdateItem(string itemIdV, string itemNameV, string itemDesV)
        {
            CloudUrlData urlData = _cufi.GetUpdateItemUrlData(_csdb, itemIdV, itemNameV, itemDesV);
            string jsonStr = "";
            if (urlData != null)
            {
                jsonStr = _cssion.GetDataSync(urlData);
            }
            CloudItemInfo cii = _crdpi.GetParseItemInfo(jsonStr);
            if (cii != null)
            {
                return GetItemDetail(cii.Id);
            }
            return null;
        }

        /// <summary>
        /// Returns the parser's reading of the delete reply; no local cache is touched here.
        /// </summary>
        public virtual bool DeleteItem(string itemIdV)
        {
            CloudUrlData urlData = _cufi.GetDeleteItemUrlData(_csdb, itemIdV);
            string jsonStr = "";
            if (urlData != null)
            {
                jsonStr = _cssion.GetDataSync(urlData);
            }
            return _crdpi.GetParseDeleteResultInfo(jsonStr);
        }

        /// <summary>
        /// The base version has no icon source and always returns null.
        /// </summary>
        public virtual Icon GetIconFromId(string itemIdV, bool isUserV)
        {
            return null;
        }

        /// <summary>
        /// Overwrites any existing entry for the same Id, so the latest icon wins.
        /// </summary>
        protected virtual void AddIcon(string itemIdV, Icon itemIconV)
        {
            if (_icons.ContainsKey(itemIdV))
            {
                _icons[itemIdV] = itemIconV;
            }
            else
            {
                _icons.Add(itemIdV, itemIconV);
            }
        }

        /// <summary>
        /// Equals is called on RootID, so a null Id gives false instead of throwing.
        /// </summary>
        public virtual bool IsSuperRootId(string itemIdV)
        {
            return CloudItemInfo.RootID.Equals(itemIdV);
        }
        #endregion
    }
}

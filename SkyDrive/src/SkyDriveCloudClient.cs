/*
 * Adapts the generic CloudClient to SkyDrive. Root listings return the base results followed by
 * the items shared with the user; the shared items are fetched through this class's own URL
 * factory and given EditType 0 before merging. It also remembers the id returned by
 * GetSuperRootFolder, so IsSuperRootId can match that id as well as whatever the base accepts. For
 * that reason GetSuperRootFolder must run before the service's own root id is recognised. _csdb,
 * _cssion, _cufi and _crdpi are inherited from CloudClient.
 */
using System;
using CloudCore;
using CloudCore.Impl;
using CloudCore.SessionDB;
using CloudCore.Util;
using CloudCore.Data;

namespace SkyDrive
{
    /// <summary>
    /// SkyDrive客户端对象
    /// </summary>
    public class SkyDriveCloudClient : CloudClient
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="csdbV">会话参数</param>
        public SkyDriveCloudClient(CloudSessionDataBase csdbV)
            : base(csdbV, new SkyDriveCloudUrlFactory(), new SkyDriveCloudResultDataParse())
        {
        }

        /// <summary>
        /// Used only by the share root methods below; every other request here goes through the
        /// base class's _cufi.
        /// </summary>
        private SkyDriveCloudUrlFactory sdcuf = new SkyDriveCloudUrlFactory();
        /// <summary>
        /// Starts as CloudItemInfo.RootID and is replaced by the id of each non-null result of
        /// GetSuperRootFolder.
        /// </summary>
        private string _superRootId = CloudItemInfo.RootID;

        /// <summary>
        /// 获取超级根目录
        /// </summary>
        /// <returns>返回超级根目录</returns>
        public override CloudCore.Data.CloudItemInfo GetSuperRootFolder()
        {
            CloudItemInfo cii = base.GetSuperRootFolder();
            if (cii != null)
            {
                _superRootId = cii.Id;
            }
            return cii;
        }

        /// <summary>
        /// 判断是否超级根目录
        /// </summary>
        /// <param name="itemIdV">列表中的项ID</param>
        /// <returns>返回判断结果</returns>
        public override bool IsSuperRootId(string itemIdV)
        {
            // The base check runs first. The cached _superRootId is compared only when the base
            // says no.
            bool blIsSuperRootId = base.IsSuperRootId(itemIdV);
            if (!blIsSuperRootId)
            {
                blIsSuperRootId = _superRootId.Equals(itemIdV);
            }
            return blIsSuperRootId;
        }

        /// <summary>
        /// 判断是否支持在同名文件夹下创建同名文件
        /// </summary>
        /// <returns>返回判断结果</returns>
        public override CloudCore.Data.SupportSameFileName IsSupportSameFileName()
        {
            return SupportSameFileName.SUPPORT_SAME_FILE_NAME_UPLOAD;
        }

        /// <summary>
        /// 更新Item信息
        /// </summary>
        /// <param name="itemIdV">云项ID</param>
        /// <param name="itemNameV">要更新的名称</param>
        /// <param name="itemDesV">要更新的描述</param>
        /// <returns>返回云项结构</returns>
        public override CloudCore.Data.CloudItemInfo UpdateItem(string itemIdV, string itemNameV, string itemDesV)
        {
            try
            {
                // If no URL data comes back, no request is sent and the empty string goes to the
                // parser.
                CloudUrlData cudUpdateItem = _cufi.GetUpdateItemUrlData(_csdb, itemIdV, itemNameV, itemDesV);
                string strRetInfo = "";
                if(cudUpdateItem != null)
                {
                    strRetInfo = _cssion.GetDataSync(cudUpdateItem);
                }
                // A parsed result is not returned directly: the item is fetched again by its id
                // through GetItemDetail and that record is returned. An unparsed result falls
                // through to the final return null.
                CloudItemInfo ciiRet = _crdpi.GetParseItemInfo(strRetInfo);
                if(ciiRet != null)
                {
                    return GetItemDetail(ciiRet.Id);
                }
            }
            catch (CloudException e)
            {
                // An error whose message contains 400 is rethrown as a rename failure; any other
                // CloudException is rethrown as it is.
                if (e.Message.Contains("400"))
                {
                    throw new CloudException(CloudException.CloudErrorCode.Update_Rename_Failed, e.Message, e);
                }
                throw;
            }
            return null;
        }

        /// <summary>
        /// 获取所有根目录列表
        /// </summary>
        /// <returns>返回根目录列表</returns>
        public override CloudCore.Data.CloudItemInfo[] GetAllRootItems()
        {
            // Base root items come first and shared root items follow. For example, 4 own items
            // and 2 shared items give an array of 6, with the shared ones at indexes 4 and 5.
            CloudCore.Data.CloudItemInfo[] ciiAllArr = base.GetAllRootItems();
            CloudCore.Data.CloudItemInfo[] ciiAllShareArr = GetAllShareRootItems();

            return MergeCloudItemArr(ciiAllArr, ciiAllShareArr);
        }

        /// <summary>
        /// 获取所有根目录文件夹列表
        /// </summary>
        /// <returns>返回根目录文件夹列表</returns>
        public override CloudCore.Data.CloudItemInfo[] GetAllRootFolders()
        {
            // Same merge order as GetAllRootItems, limited to folders.
            CloudCore.Data.CloudItemInfo[] ciiAllArr = base.GetAllRootFolders();
            CloudCore.Data.CloudItemInfo[] ciiAllShareArr = GetAllShareRootFolders();

            return MergeCloudItemArr(ciiAllArr, ciiAllShareArr);
        }

        /// <summary>
        /// 获取所有根目录文件列表
        /// </summary>
        /// <returns>返回根目录文件列表</returns>
        public override CloudCore.Data.CloudItemInfo[] GetAllRootFiles()
        {
            // Same merge order as GetAllRootItems, limited to files.
            CloudCore.Data.CloudItemInfo[] ciiAllArr = base.GetAllRootFiles();
            CloudCore.Data.CloudItemInfo[] ciiAllShareArr = GetAllShareRootFiles();

            return MergeCloudItemArr(ciiAllArr, ciiAllShareArr);
        }

        #region SkyDrive 独有
        /// <summary>
        /// 获取所有共享的根目录列表
        /// </summary>
        /// <returns>返回共享的根目录列表</returns>
        public CloudCore.Data.CloudItemInfo[] GetAllShareRootItems()
        {
            // The request and parse steps mirror the base root listing but use the share URL from
            // sdcuf and GetResponseDataSync. A null URL skips the request and null goes to the
            // parser; SetShareCloudItem then marks whatever comes back.
            CloudUrlData cudShareRootItems = sdcuf.GetAllShareRootItemsUrl(_csdb);
            String strRootArr = null;
            if (cudShareRootItems != null)
            {
                strRootArr = _cssion.GetResponseDataSync(cudShareRootItems);
            }
            return SetShareCloudItem(_crdpi.GetParseAllRootItemsInfo(strRootArr));
        }

        /// <summary>
        /// 获取所有共享的根目录文件夹列表
        /// </summary>
        /// <returns>返回共享的根目录文件夹列表</returns>
        public CloudCore.Data.CloudItemInfo[] GetAllShareRootFolders()
        {
            // Same pattern as GetAllShareRootItems, parsed as a folder list.
            CloudUrlData cudShareRootFolders = sdcuf.GetAllShareRootFoldersUrl(_csdb);
            String strRootArr = null;
            if (cudShareRootFolders != null)
            {
                strRootArr = _cssion.GetResponseDataSync(cudShareRootFolders);
            }
            return SetShareCloudItem(_crdpi.GetParseAllRootFoldersInfo(strRootArr));
        }

        /// <summary>
        /// 获取所有共享的根目录文件列表
        /// </summary>
        /// <returns>返回共享的根目录文件列表</returns>
        public CloudCore.Data.CloudItemInfo[] GetAllShareRootFiles()
        {
            // Same pattern as GetAllShareRootItems, parsed as a file list.
            CloudUrlData cudShareRootFiles = sdcuf.GetAllShareRootFilesUrl(_csdb);
            String strRootArr = null;
            if (cudShareRootFiles != null)
            {
                strRootArr = _cssion.GetResponseDataSync(cudShareRootFiles);
            }
            return SetShareCloudItem(_crdpi.GetParseAllRootFilesInfo(strRootArr));
        }

        /// <summary>
        /// Sends the given request as it is and reads the location field of the JSON reply through
        /// the static parser. A null urlDataV skips the request and hands null to the parser.
        /// </summary>
        public Data.ItemReallyLink GetItemReallyLink(CloudUrlData urlDataV)
        {
            String strRetData = null;
            if(urlDataV != null)
            {
                strRetData = _cssion.GetResponseDataSync(urlDataV);
            }
            return SkyDriveCloudResultDataParse.GetParseDownloadReallyLink(strRetData);
        }
        #endregion

        /// <summary>
        /// 设置共享标记
        /// </summary>
        /// <param name="ciiarrV">要设置的数组</param>
        /// <returns>返回设置好的数组</returns>
        private CloudItemInfo[] SetShareCloudItem(CloudItemInfo[] ciiarrV)
        {
            // Changes the items in place and returns the same array. Null or empty input comes
            // back untouched.
            if (ciiarrV != null && ciiarrV.Length > 0)
            {
                foreach (CloudItemInfo cii in ciiarrV)
                {
                    cii.EditType = 0;
                }
            }
            return ciiarrV;
        }

        /// <summary>
        /// 合并两个 CloudItemInfo 数组类
        /// </summary>
        /// <param name="ciiarrV1">要合并的结果1</param>
        /// <param name="ciiarrV2">要合并的结果2</param>
        /// <returns>返回合并的结果</returns>
        private CloudItemInfo[] MergeCloudItemArr(CloudItemInfo[] ciiarrV1, CloudItemInfo[] ciiarrV2)
        {
            // Concatenates the two arrays without removing duplicates. A null array counts as
            // empty, so two nulls give an empty array, not null. Entries of ciiarrV1 fill
            // positions from 0, and entries of ciiarrV2 continue where the first stopped. Because
            // itemCount is the sum of both lengths, every entry fits.
            int intPos = 0;
            int itemCount = (ciiarrV1 != null ? ciiarrV1.Length : 0) + (ciiarrV2 != null ? ciiarrV2.Length : 0);
            CloudItemInfo[] retArr = new CloudItemInfo[itemCount];

            if (ciiarrV1 != null && ciiarrV1.Length > 0)
            {
                foreach (CloudItemInfo cii in ciiarrV1)
                {
                    if (intPos < itemCount)
                    {
                        retArr[intPos] = cii;
                        intPos++;
                    }
                }
            }

            if (ciiarrV2 != null && ciiarrV2.Length > 0)
            {
                foreach (CloudItemInfo cii in ciiarrV2)
                {
                    if (intPos < itemCount)
                    {
                        retArr[intPos] = cii;
                        intPos++;
                    }
                }
            }

            return retArr;
        }
    }
}

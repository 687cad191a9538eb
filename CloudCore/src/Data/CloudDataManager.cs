/*
 * Keeps an in-memory cache of cloud items keyed by Id, along with the current user, privacy
 * entries and friend list that callers pass in. Items form a tree through ParentId. Adding,
 * deleting and refreshing items keep each parent's Count (folders) and FileCount (files) as a
 * state marker: 1 after a child of that kind is added, 0 once the last one is removed, and -1 when
 * the children were dropped and must be reloaded. GetItemByParentId reads these markers, and
 * CompareItemId walks ParentId links. Every access to the item map locks the dictionary, and a
 * thread can re-enter that lock, so the nested calls do not block.
 */
using System.Collections.Generic;

namespace CloudCore.Data
{
    public class CloudDataManager
    {
        private CloudUserInfo _ui;
        private CloudPrivacyInfo[] _privacyInfo;
        private CloudFriendListInfo[] _friendListInfo;
        private Dictionary<string, CloudItemInfo> _itemList = new Dictionary<string, CloudItemInfo>();
        public CloudDataManager(CloudUserInfo uiV)
        {
            _ui = uiV;
        }

        public CloudUserInfo GetCurrentUserInfo()
        {
            return _ui;
        }

        public void AddPrivacyInfo(CloudPrivacyInfo[] privacyArrV)
        {
            _privacyInfo = privacyArrV;
        }

        public void AddFriendListInfo(CloudFriendListInfo[] friendListV)
        {
            _friendListInfo = friendListV;
        }

        /// <summary>
        /// If the Id already exists and delSub is true, every cached descendant is dropped before
        /// the item is replaced, so no stale children stay under it. A new Id instead marks its
        /// cached parent as having children of that kind.
        /// </summary>
        public void AddItemInfo(CloudItemInfo iiV, bool delSub)
        {
            lock (_itemList)
            {
                if (_itemList.ContainsKey(iiV.Id))
                {
                    if (delSub)
                    {
                        DeleteItemByPatenrId(iiV.Id, true);
                    }
                    _itemList[iiV.Id] = iiV;
                }
                else
                {
                    _itemList.Add(iiV.Id, iiV);
                    CloudItemInfo parCiiV = GetItemInfo(iiV.ParentId);
                    if (parCiiV != null)
                    {
                        if (iiV.IsFolder)
                        {
                            // This sets a flag rather than counting: after three folders are
                            // added, the parent's Count is still 1.
                            parCiiV.Count = 1;
                        }
                        else
                        {
                            parCiiV.FileCount = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null input is ignored. The whole batch runs under one lock, so other threads cannot
        /// interleave with it.
        /// </summary>
        public void AddItemColl(CloudItemInfo[] iiaV)
        {
            if (iiaV != null)
            {
                lock (_itemList)
                {
                    foreach (CloudItemInfo iiV in iiaV)
                    {
                        AddItemInfo(iiV, true);
                    }
                }
            }
        }

        /// <summary>
        /// Removes one item, and for a folder its whole cached subtree first. With bFixParCount,
        /// the parent's marker for that kind drops to 0 when no sibling of the same kind remains.
        /// Returns false when the Id is not cached.
        /// </summary>
        public bool DeleteItemInfo(string itemIdV, bool bFixParCount)
        {
            bool b = false;
            lock (_itemList)
            {
                if (_itemList.ContainsKey(itemIdV))
                {
                    CloudItemInfo iiV = _itemList[itemIdV];
                    if (iiV.IsFolder)
                    {
                        DeleteItemByPatenrId(itemIdV, true);
                    }
                    _itemList.Remove(itemIdV);
                    if (bFixParCount)
                    {
                        CloudItemInfo parCiiV = GetItemInfo(iiV.ParentId);
                        if (parCiiV != null)
                        {
                            CloudItemInfo[] array;
                            // The item is already out of the map here, so an empty result means it
                            // was the last sibling of its kind.
                            GetItemByParentId(iiV.ParentId, iiV.IsFolder, out array);
                            if (array == null || array.Length == 0)
                            {
                                if (iiV.IsFolder)
                                {
                                    parCiiV.Count = 0;
                                }
                                else
                                {
                                    parCiiV.FileCount = 0;
                                }
                            }
                        }
                    }
                    b = true;
                }
                else if ("".Equals(itemIdV))
                {
                    _itemList.Clear();
                    b = true;
                }
            }

            return b;
        }

        public CloudItemInfo GetItemInfo(string itemIdV)
        {
            CloudItemInfo item = null;
            if (itemIdV != null)
            {
                lock (_itemList)
                {
                    if (_itemList.ContainsKey(itemIdV))
                    {
                        item = _itemList[itemIdV];
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Returns -3 if either Id is empty or not cached, 0 if the Ids are equal, -1 if the target
        /// is the source's parent, -2 if the target is a higher ancestor, 1 and 2 for the same
        /// relations the other way round, and 3 otherwise. Example: source A sits under B, which
        /// sits under target R; A.ParentId is B, the loop starts at B, sees B.ParentId equals R and
        /// returns -2.
        /// </summary>
        public int CompareItemId(string sourceIdV, string targetIdV)
        {
            if (sourceIdV == null || sourceIdV.Length < 1 || targetIdV == null || targetIdV.Length < 1)
            {
                return -3;
            }

            if (sourceIdV.Equals(targetIdV))
            {
                return 0;
            }
            CloudItemInfo targetCii = GetItemInfo(targetIdV);
            CloudItemInfo sourceCii = GetItemInfo(sourceIdV);
            if (targetCii == null || sourceCii == null)
            {
                return -3;
            }
            if (sourceCii.ParentId.Equals(targetCii.Id))
            {
                return -1;
            }
            CloudItemInfo parCii = null;
            parCii = GetItemInfo(sourceCii.ParentId);
            // The walk stops at the first ancestor that is not cached, so a missing link makes
            // related items return 3.
            while (parCii != null)
            {
                if (parCii.ParentId.Equals(targetCii.Id))
                {
                    return -2;
                }
                parCii = GetItemInfo(parCii.ParentId);
            }

            if (targetCii.ParentId.Equals(sourceCii.Id))
            {
                return 1;
            }
            parCii = GetItemInfo(targetCii.ParentId);
            while (parCii != null)
            {
                if (parCii.ParentId.Equals(sourceCii.Id))
                {
                    return 2;
                }
                parCii = GetItemInfo(parCii.ParentId);
            }
            return 3;
        }

        /// <summary>
        /// Returns true with the cached children of the requested kind. When there are none, it
        /// returns true only if the parent is cached and its marker is 0 (known empty). Otherwise
        /// it returns false with outArray null, so the children must be fetched.
        /// </summary>
        public bool GetItemByParentId(string parentId, bool isFolder, out CloudItemInfo[] outArray)
        {
            outArray = null;
            List<CloudItemInfo> list = new List<CloudItemInfo>();
            lock (_itemList)
            {
                foreach (CloudItemInfo iiV in _itemList.Values)
                {
                    if (iiV.ParentId == parentId && iiV.IsFolder == isFolder)
                    {
                        list.Add(iiV);
                    }
                }
            }
            if (list.Count == 0)
            {
                CloudItemInfo pciiV = GetItemInfo(parentId);
                if (pciiV != null)
                {
                    if (isFolder)
                    {
                        return pciiV.Count == 0;
                    }
                    else
                    {
                        return pciiV.FileCount == 0;
                    }
                }
                return false;
            }

            outArray = new CloudItemInfo[list.Count];
            int i = 0;
            foreach (CloudItemInfo item in list)
            {
                outArray[i] = item;
                ++i;
            }

            return true;
        }

        /// <summary>
        /// Returns the number of direct children removed; grandchildren removed through recursion
        /// are not counted.
        /// </summary>
        public long DeleteItemByPatenrId(string parentId, bool bFixParCount)
        {
            long delCount = -1;
            lock (_itemList)
            {
                // Ids are collected first because removing from the dictionary while enumerating
                // its Values would throw.
                List<string> list = new List<string>();
                foreach (CloudItemInfo iiV in _itemList.Values)
                {
                    if (iiV.ParentId == parentId)
                    {
                        list.Add(iiV.Id);
                    }
                }
                foreach (string itemIdV in list)
                {
                    DeleteItemInfo(itemIdV, bFixParCount);
                }

                delCount = list.Count;
            }

            return delCount;
        }

        /// <summary>
        /// Drops the cached children without adjusting this parent's markers, then sets both
        /// markers to -1 so GetItemByParentId reports them as not loaded.
        /// </summary>
        public void RefreshItemByPatenrId(string parentId)
        {
            DeleteItemByPatenrId(parentId, false);
            lock (_itemList)
            {
                CloudItemInfo iiV = GetItemInfo(parentId);
                if (iiV != null)
                {
                    iiV.Count = -1;
                    iiV.FileCount = -1;
                }
            }
        }
    }
}

/*
 * Serializable record for one cloud file or folder, linked into a tree through ParentId. RootID
 * names the top of the tree, and CloudClient.IsSuperRootId compares against it.
 */
using System;

namespace CloudCore.Data
{
    [Serializable]
    public class CloudItemInfo
    {
        public static string RootID = "CLOUDROOT";
        public enum CloudItemType
        {
            FOLDERS,
            FOLDER,
            ALBUMS,
            ALBUM,
            MUSICS,
            VIDEOS,
            VIDEO,
            MUSIC,
            FILE,
            NONE,
            ALL
        }

        /// <summary>
        /// Each flag is a distinct single bit, so several can be OR-ed into one int and tested with
        /// a bitwise AND.
        /// </summary>
        public const int IS_CAN_MOVE = 0x01;
        public const int IS_CAN_UPDATE = 0x02;
        public const int IS_CAN_DELETE = 0x04;
        public const int IS_CAN_UPLOAD = 0x08;
        public const int IS_SUB_ITEM = 0x10;
        public const int IS_CAN_CREATEFOLDER = 0x20;

        public string Id { get; set; }

        public CloudUserBase From { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Link { get; set; }

        public string ParentId { get; set; }

        public CloudItemType Type { get; set; }

        public string CreatedTime { get; set; }

        public string UpdatedTime { get; set; }

        public string Source { get; set; }

        /// <summary>
        /// CloudDataManager uses this and FileCount as child markers: 1 when children were added, 0
        /// when known empty, -1 when they must be reloaded.
        /// </summary>
        public int Count { get; set; }

        public Int64 Size { get; set; }

        private bool _isFolder = false;

        public bool IsFolder
        {
            get { return _isFolder; }
            set { _isFolder = value; }
        }

        private int _editType = 0;
        public int EditType
        {
            get { return _editType; }
            set { _editType = value; }
        }
        /// <summary>
        /// Starts at -1, while Count starts at 0.
        /// </summary>
        int _fileCount = -1;
        public int FileCount { get { return _fileCount; } set { _fileCount = value; } }
    }
}

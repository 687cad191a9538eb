/*
 * Plain property holders: a privacy setting paired with an Id string and value, and a serializable
 * friend entry of Id and name. CloudDataManager stores arrays of each exactly as given.
 */
using System;

namespace CloudCore.Data
{
    public class CloudPrivacyInfo
    {
        public string IdString
        {
            get;
            set;
        }

        public string IdValue
        {
            get;
            set;
        }

        public CloudItemPrivacyType Privacy
        {
            get;
            set;
        }

        public bool IsSomeFriends
        {
            get;
            set;
        }
    }

    [Serializable]
    public class CloudFriendListInfo
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}

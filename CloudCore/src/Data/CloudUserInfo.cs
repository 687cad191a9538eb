/*
 * Serializable user records: a base with Id and name, which CloudItemInfo.From uses for an item's
 * owner; a fuller profile built on that base; and storage quota figures.
 */
using System;

namespace CloudCore.Data
{
    [Serializable]
    public class CloudUserBase
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    [Serializable]
    public class CloudUserInfo : CloudUserBase
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Link { get; set; }
        public string Gender { get; set; }
        public string UpdatedTime { get; set; }
    }

    [Serializable]
    public class CloudUserQuotaInfo
    {
        public long QuotaTotal
        {
            get;
            set;
        }

        public long QuotaUsed
        {
            get;
            set;
        }

        /// <summary>
        /// Stored as supplied; nothing here derives it from the total and used values.
        /// </summary>
        public long QuotaSurplus
        {
            get;
            set;
        }
    }
}

using System.Drawing;

namespace CloudCore
{
    /// <summary>
    /// Static description of a storage provider and what it supports.
    /// </summary>
    public class CloudInfo
    {
        /// <summary>
        /// 云盘名称
        /// </summary>
        public string CloudName { get; set; }
        /// <summary>
        /// 支持的上传文件类型
        /// </summary>
        public string SupportedType { get; set; }
        /// <summary>
        /// 云盘类型
        /// </summary>
        public int CloudType { get; set; }
        /// <summary>
        /// 是否支持多账户
        /// </summary>
        public bool IsMultiUser { get; set; }
        /// <summary>
        /// 是否支持共享
        /// </summary>
        public bool IsShared { get; set; }
        /// <summary>
        /// 是否支持缓存
        /// </summary>
        public bool IsCacheable { get; set; }
        /// <summary>
        /// 图标
        /// </summary>
        public Icon CloudIcon { get; set; }
        /// <summary>
        /// 放大后的图标
        /// </summary>
        public Icon MaxCloudIcon { get; set; }
        /// <summary>
        /// 同文件名覆盖（否则直接出错）
        /// </summary>
        public bool SupportedSameFile { get; set; }
    }
}

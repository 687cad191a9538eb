using System;

namespace CloudCore.Impl
{
    /// <summary>
    /// A link of the login page that the login dialog handles itself when it asks for a new
    /// window.
    /// </summary>
    public class CloudDialogLink
    {
        /// <summary>
        /// 链接
        /// </summary>
        public string Link { get; set; }

        /// <summary>
        /// 打开的地址，为空时打开链接本身
        /// </summary>
        public string Target { get; set; }

        /// <summary>
        /// True for a bare site root: it matches only the whole link, not a prefix.
        /// </summary>
        public bool IsWhole { get; set; }

        public CloudDialogLink(string linkV) : this(linkV, "", false) { }

        public CloudDialogLink(string linkV, string targetV) : this(linkV, targetV, false) { }

        public CloudDialogLink(string linkV, string targetV, bool isWholeV)
        {
            Link = linkV;
            Target = targetV;
            IsWhole = isWholeV;
        }

        /// <summary>
        /// 判断地址是否匹配
        /// </summary>
        public bool IsMatch(string urlV)
        {
            if (string.IsNullOrEmpty(urlV))
            {
                return false;
            }
            return IsWhole ? urlV.Equals(Link, StringComparison.OrdinalIgnoreCase) : urlV.StartsWith(Link, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 获取要打开的地址
        /// </summary>
        public string GetOpenUrl(string urlV)
        {
            return string.IsNullOrEmpty(Target) ? urlV : Target;
        }
    }
}

/*
 * Extends the client reply parser with privacy and friend list parsing; the per-item parsers also
 * receive the queried item id.
 */
using CloudCore;
using CloudCore.Data;

namespace CloudCore.Impl
{
	/// <summary>
	/// 解析Cloud返回的共享相关Json数据Interface。
	/// </summary>
	public interface CloudShareResultDataParseInterface : CloudResultDataParseInterface
	{
		CloudPrivacyInfo GetParseItemPrivacyInfo(string itemIdV, string resultDataV);
		CloudFriendListInfo[] GetParseAllFriendListInfo(string resultDataV);
		CloudFriendListInfo[] GetParseItemFriendListInfo(string itemIdV, string resultDataV);
	}
}

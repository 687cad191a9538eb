/*
 * Declares how raw server reply text becomes user, quota and item objects for each client call.
 * The parsers for listings under a folder also receive the parent item id. Delete replies become a
 * flag and upload replies a string.
 */
using CloudCore;
using CloudCore.Data;

namespace CloudCore.Impl
{
	/// <summary>
	/// 解析Cloud返回的Json数据Interface。
	/// </summary>
	public interface CloudResultDataParseInterface
	{
		CloudUserInfo GetParseUserInfo(string resultDataV);

		CloudUserQuotaInfo GetParseUserQuotaInfo(string resultDataV);

		CloudItemInfo GetParseSuperRootItemInfo(string resultDataV);

		CloudItemInfo[] GetParseAllRootFoldersInfo(string resultDataV);

		CloudItemInfo[] GetParseAllFoldersInfo(string parentItemIdV, string resultDataV);

		CloudItemInfo[] GetParseAllRootFilesInfo(string resultDataV);

		CloudItemInfo[] GetParseAllFilesInfo(string parentItemIdV, string resultDataV);

		CloudItemInfo[] GetParseAllRootItemsInfo(string resultDataV);

		CloudItemInfo[] GetParseAllItemsInfo(string parentItemIdV, string resultDataV);

		/// <summary>
		/// CloudShareClient uses this for share root creation and the single-argument
		/// GetParseItemInfo for share item creation.
		/// </summary>
		CloudItemInfo GetParseRootItemInfo(string resultDataV);

		CloudItemInfo GetParseItemInfo(string parentItemIdV, string resultDataV);

		CloudItemInfo GetParseItemInfo(string resultDataV);

		bool GetParseDeleteResultInfo(string resultDataV);

		string GetParseUploadResultInfo(string resultDataV);
	}
}

/*
 * Declares a cloud client's operations: user and quota info, and listing folders, files or both at
 * the root or under an item id. It also covers one item's detail, creating an item at the root or
 * under an item, updating an item's name and description, deleting, and per-id icon and super-root
 * queries.
 */
using CloudCore.Data;

namespace CloudCore
{
	/// <summary>
	/// Cloud客户端操作接口。
	/// </summary>
	public interface CloudClientInterface
	{
		#region 用户信息 --------------------

		CloudUserInfo GetUserInfo();

		CloudUserQuotaInfo GetUserQuotaInfo();

		#endregion

		#region 获取目录和文件信息 --------------------

		CloudItemInfo GetSuperRootFolder();

		CloudItemInfo[] GetAllRootFolders();

		CloudItemInfo[] GetAllFolders(string itemIdV);

		CloudItemInfo[] GetAllRootFiles();

		CloudItemInfo[] GetAllFiles(string itemIdV);

		CloudItemInfo[] GetAllRootItems();

		CloudItemInfo[] GetAllItems(string itemIdV);

		CloudItemInfo GetItemDetail(string itemIdV);

		#endregion

		#region 创建/更新/删除 获取到的目录或者文件 --------------------

		CloudItemInfo CreateRootItem(string itemNameV, string itemDesV);

		CloudItemInfo CreateItem(string itemIdV, string itemNameV, string itemDesV);

		CloudItemInfo UpdateItem(string itemIdV, string itemNameV, string itemDesV);

		bool DeleteItem(string itemIdV);

		#endregion

		#region 获取项目相关信息 -----------------------

		System.Drawing.Icon GetIconFromId(string itemIdV, bool isUserV);
		bool IsSuperRootId(string itemIdV);

		/// <summary>
		/// Answers with one of the three SupportSameFileName values: upload alongside, refuse the
		/// upload, or overwrite.
		/// </summary>
		SupportSameFileName IsSupportSameFileName();

		#endregion
	}
}

using System.Collections.Generic;

using CloudCore.Data;

namespace CloudCore
{
	/// <summary>
	/// Interface for sharing folders on cloud.
	/// </summary>
	public interface CloudShareClientInterface
	{
		#region 创建共享目录 ------------------------

		/// <summary>
		/// 创建共享根目录(不包括超级根)
		/// </summary>
		/// <param name="itemNameV">共享根目录名称</param>
		/// <param name="itemDesV">共享根目录说明</param>
		/// <param name="privacyInfoV">共享根目录公开权限信息</param>
		/// <returns>新创建的根目录</returns>
		CloudItemInfo CreateShareRootItem(string itemNameV, string itemDesV, CloudPrivacyInfo privacyInfoV);

		/// <summary>
		/// 创建共享根目录(不包括超级根)
		/// </summary>
		/// <param name="itemNameV">共享根目录名称</param>
		/// <param name="itemDesV">共享根目录说明</param>
		/// <param name="privacyInfoV">共享根目录公开权限信息</param>
		/// <param name="friendInfoListV">共享根目录好友分组信息</param>
		/// <returns>新创建的根目录</returns>
		CloudItemInfo CreateShareRootItem(string itemNameV, string itemDesV, CloudPrivacyInfo privacyInfoV, List<CloudFriendListInfo> friendInfoListV);

		/// <summary>
		/// 创建共享目录
		/// </summary>
		/// <param name="itemIdV">被共享的目录ID</param>
		/// <param name="itemNameV">共享目录名称</param>
		/// <param name="itemDesV">共享目录说明</param>
		/// <param name="privacyInfoV">共享目录公开权限信息</param>
		/// <returns>新创建的目录</returns>
		CloudItemInfo CreateShareItem(
				string itemIdV,
				string itemNameV,
				string itemDesV,
				CloudPrivacyInfo privacyInfoV);

		/// <summary>
		/// 创建共享目录
		/// </summary>
		/// <param name="itemIdV">被共享的目录ID</param>
		/// <param name="itemNameV">共享目录名称</param>
		/// <param name="itemDesV">共享目录说明</param>
		/// <param name="privacyInfoV">共享目录公开权限信息</param>
		/// <param name="friendInfoListV">共享目录好友分组信息</param>
		/// <returns>新创建的目录</returns>
		CloudItemInfo CreateShareItem(
				string itemIdV,
				string itemNameV,
				string itemDesV,
				CloudPrivacyInfo privacyInfoV,
				List<CloudFriendListInfo> friendInfoListV);

		#endregion

		#region 公开权限信息/好友信息 ------------------------

		/// <summary>
		/// 取得所有公开权限信息
		/// </summary
		/// <returns>公开权限信息></returns>
		CloudPrivacyInfo[] GetAllPrivacyInfo();

		/// <summary>
		/// 取得项目的公开权限信息
		/// </summary>
		/// <param name="itemIdV">项目ID</param>
		/// <returns>项目的公开权限信息></returns>
		CloudPrivacyInfo GetItemPrivacyInfo(string itemIdV);

		/// <summary>
		/// 取得所有的好友分组信息
		/// </summary>
		/// <returns>好友分组信息></returns>
		CloudFriendListInfo[] GetAllFriendListInfo();

		/// <summary>
		/// 取得项目的好友分组信息
		/// </summary>
		/// <param name="itemIdV">项目ID</param>
		/// <returns>项目的好友分组信息></returns>
		CloudFriendListInfo[] GetItemFriendListInfo(string itemIdV);

		#endregion
	}
}

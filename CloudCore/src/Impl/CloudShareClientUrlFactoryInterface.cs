/*
 * Declares request builders for sharing, each taking the session database. Creating a share root,
 * or a share item under a parent id, takes a privacy setting and a friend list that
 * CloudShareClient may pass as null. The others read all friend lists, or one item's privacy
 * setting or friend lists.
 */
using System.Collections.Generic;

using CloudCore.Util;
using CloudCore.SessionDB;
using CloudCore.Data;


namespace CloudCore.Impl
{
	/// <summary>
	/// 取得共享相关URL Interface。
	/// </summary>
	public interface CloudShareClientUrlFactoryInterface
	{
		CloudUrlData GetCreateShareRootItemUrl(
			CloudSessionDataBase sessionDbV,
			string itemNameV,
			string itemDesV,
			CloudPrivacyInfo privacyInfoV,
			List<CloudFriendListInfo> friendInfoListV);
		CloudUrlData GetCreateShareItemUrl(
			CloudSessionDataBase sessionDbV,
			string parentItemIdV,
			string itemNameV,
			string itemDesV,
			CloudPrivacyInfo privacyInfoV,
			List<CloudFriendListInfo> friendInfoListV);

		CloudUrlData GetAllFriendListInfoUrl(CloudSessionDataBase sessionDbV);
		CloudUrlData GetItemPrivacyInfoUrl(CloudSessionDataBase sessionDbV, string itemIdV);
		CloudUrlData GetFriendListInfoUrl(CloudSessionDataBase sessionDbV, string itemIdV);
	}
}

/*
 * Declares how client operations become CloudUrlData requests, with one builder for each user,
 * quota, listing, detail, create, update and delete operation of CloudClientInterface. Every
 * builder takes the session database. Listing under a folder adds a parent item id, detail, update
 * and delete add an item id, and create and update add a name and description.
 */
using CloudCore.Util;
using CloudCore.SessionDB;


namespace CloudCore.Impl
{
	/// <summary>
	/// CloudClient 模型URL工厂接口。
	/// </summary>
	public interface CloudClientUrlFactoryInterface
	{
		CloudUrlData GetUserInfoUrl(CloudSessionDataBase sessionDbV);

		CloudUrlData GetUserQuotaInfoUrl(CloudSessionDataBase sessionDbV);

		CloudUrlData GetSuperRootItemUrl(CloudSessionDataBase sessionDbV);

		CloudUrlData GetAllRootFoldersUrl(CloudSessionDataBase sessionDbV);

		CloudUrlData GetAllFoldersUrl(CloudSessionDataBase sessionDbV, string parentItemIdV);

		CloudUrlData GetAllRootFilesUrl(CloudSessionDataBase sessionDbV);

		CloudUrlData GetAllFilesUrl(CloudSessionDataBase sessionDbV, string parentItemIdV);

		CloudUrlData GetAllRootItemsUrl(CloudSessionDataBase sessionDbV);

		CloudUrlData GetAllItemsUrl(CloudSessionDataBase sessionDbV, string parentItemIdV);

		CloudUrlData GetItemDetailUrl(CloudSessionDataBase sessionDbV, string itemIdV);

		/// <summary>
		/// Root creation takes no parent id, unlike GetCreateItemUrlData, which names the parent as
		/// parentItemIdV.
		/// </summary>
		CloudUrlData GetCreateRootItemUrlData(CloudSessionDataBase sessionDbV, string itemNameV, string itemDesV);

		CloudUrlData GetCreateItemUrlData(CloudSessionDataBase sessionDbV, string parentItemIdV, string itemNameV, string itemDesV);

		CloudUrlData GetUpdateItemUrlData(CloudSessionDataBase sessionDbV, string itemIdV, string itemNameV, string itemDesV);

		CloudUrlData GetDeleteItemUrlData(CloudSessionDataBase sessionDbV, string itemIdV);
	}
}

/*
 * Implements folder sharing by pairing a URL factory, which turns the session database and share
 * arguments into a CloudUrlData request, with a parser that turns reply text into item, privacy or
 * friend list objects. Each call builds a request from the stored session database and sends it
 * synchronously through its own CloudSession. It then hands the reply, or null when no request was
 * built, to the parser. Subclasses supply GetAllPrivacyInfo.
 */
using System.Collections.Generic;

using CloudCore.Data;
using CloudCore.Util;
using CloudCore.SessionDB;

namespace CloudCore.Impl
{
	/// <summary>
	/// 云共享工具类
	/// </summary>
	public abstract class CloudShareClient : CloudBase, CloudShareClientInterface
	{
		protected CloudShareClientUrlFactoryInterface _cufi = null;
		protected CloudShareResultDataParseInterface _crdpi = null;
		/// <summary>
		/// Starts as a new instance rather than the current shared one that CloudConnect uses;
		/// SetCloudSession can replace it.
		/// </summary>
		protected CloudSession _cssion = null;

		public CloudShareClient(
				CloudSessionDataBase csdbV,
				CloudShareClientUrlFactoryInterface cufiV,
				CloudShareResultDataParseInterface crdpiV)
			: base()
		{
			// _csdb is inherited from CloudBase, and every request below is built from it.
			_csdb = csdbV;
			_cufi = cufiV;
			_crdpi = crdpiV;
			_cssion = CloudSession.CreateNewInstance();
		}

		public void SetCloudSession(CloudSession cssionV)
		{
			// A null argument is ignored, keeping the current session.
			if (cssionV != null)
				_cssion = cssionV;
		}

		/// <summary>
		/// 创建共享根目录(不包括超级根)
		/// </summary>
		/// <param name="itemNameV">共享根目录名称</param>
		/// <param name="itemDesV">共享根目录说明</param>
		/// <param name="privacyInfoV">共享根目录公开权限信息</param>
		/// <returns>新创建的根目录</returns>
		public CloudItemInfo CreateShareRootItem(string itemNameV, string itemDesV, CloudPrivacyInfo privacyInfoV)
		{
			// The overload without friend lists forwards null for them to the URL factory.
			return this.CreateShareRootItem(
					itemNameV,
					itemDesV,
					privacyInfoV,
					null);
		}

		/// <summary>
		/// 创建共享根目录(不包括超级根)
		/// </summary>
		/// <param name="itemNameV">共享根目录名称</param>
		/// <param name="itemDesV">共享根目录说明</param>
		/// <param name="privacyInfoV">共享根目录公开权限信息</param>
		/// <param name="friendInfoListV">共享根目录好友分组信息</param>
		/// <returns>新创建的根目录</returns>
		public CloudItemInfo CreateShareRootItem(string itemNameV, string itemDesV, CloudPrivacyInfo privacyInfoV, List<CloudFriendListInfo> friendInfoListV)
		{
			CloudUrlData cud = _cufi.GetCreateShareRootItemUrl(
					_csdb,
					itemNameV,
					itemDesV,
					privacyInfoV,
					friendInfoListV);

			string responseData = null;

			// When the factory returns null, no request is sent and the parser receives null as
			// the reply text.
			if (cud != null)
				responseData = _cssion.GetDataSync(cud);

			// Root creation parses with GetParseRootItemInfo, while CreateShareItem uses the
			// single-argument GetParseItemInfo.
			return _crdpi.GetParseRootItemInfo(responseData);
		}

		/// <summary>
		/// 创建共享目录
		/// </summary>
		/// <param name="itemIdV">被共享的目录ID</param>
		/// <param name="itemNameV">共享目录名称</param>
		/// <param name="itemDesV">共享目录说明</param>
		/// <param name="privacyInfoV">共享目录公开权限信息</param>
		/// <returns>新创建的目录</returns>
		public CloudItemInfo CreateShareItem(
				string itemIdV,
				string itemNameV,
				string itemDesV,
				CloudPrivacyInfo privacyInfoV)
		{
			return this.CreateShareItem(
					itemIdV,
					itemNameV,
					itemDesV,
					privacyInfoV,
					null);
		}

		/// <summary>
		/// 创建共享目录
		/// </summary>
		/// <param name="itemIdV">被共享的目录ID</param>
		/// <param name="itemNameV">共享目录名称</param>
		/// <param name="itemDesV">共享目录说明</param>
		/// <param name="privacyInfoV">共享目录公开权限信息</param>
		/// <param name="friendInfoListV">共享目录好友分组信息</param>
		/// <returns>新创建的目录</returns>
		public CloudItemInfo CreateShareItem(
				string itemIdV,
				string itemNameV,
				string itemDesV,
				CloudPrivacyInfo privacyInfoV,
				List<CloudFriendListInfo> friendInfoListV)
		{
			CloudUrlData cud = _cufi.GetCreateShareItemUrl(
					_csdb,
					itemIdV,
					itemNameV,
					itemDesV,
					privacyInfoV,
					friendInfoListV);

			string responseData = null;

			if (cud != null)
				responseData = _cssion.GetDataSync(cud);

			return _crdpi.GetParseItemInfo(responseData);
		}

		/// <summary>
		/// 取得所有公开权限信息
		/// </summary>
		/// <returns>公开权限信息</returns>
		public abstract CloudPrivacyInfo[] GetAllPrivacyInfo();

		/// <summary>
		/// 取得项目的公开权限信息
		/// </summary>
		/// <param name="itemIdV">项目ID</param>
		/// <returns>项目的公开权限信息</returns>
		public CloudPrivacyInfo GetItemPrivacyInfo(string itemIdV)
		{
			CloudUrlData cud = _cufi.GetItemPrivacyInfoUrl(_csdb, itemIdV);

			string responseData = null;

			// The create calls above use GetDataSync, but these read calls use
			// GetResponseDataSync.
			if (cud != null)
				responseData = _cssion.GetResponseDataSync(cud);

			// The queried item id is passed to the parser along with the reply.
			return _crdpi.GetParseItemPrivacyInfo(itemIdV, responseData);
		}

		/// <summary>
		/// 取得所有的好友分组信息
		/// </summary>
		/// <returns>好友分组信息</returns>
		public CloudFriendListInfo[] GetAllFriendListInfo()
		{
			CloudUrlData cud = _cufi.GetAllFriendListInfoUrl(_csdb);

			string responseData = null;

			if (cud != null)
				responseData = _cssion.GetResponseDataSync(cud);

			return _crdpi.GetParseAllFriendListInfo(responseData);
		}

		/// <summary>
		/// 取得项目的好友分组信息
		/// </summary>
		/// <param name="itemIdV">项目ID</param>
		/// <returns>项目的好友分组信息</returns>
		public CloudFriendListInfo[] GetItemFriendListInfo(string itemIdV)
		{
			CloudUrlData cud = _cufi.GetFriendListInfoUrl(_csdb, itemIdV);

			string responseData = null;

			if (cud != null)
				responseData = _cssion.GetResponseDataSync(cud);

			return _crdpi.GetParseItemFriendListInfo(itemIdV, responseData);
		}
	}
}

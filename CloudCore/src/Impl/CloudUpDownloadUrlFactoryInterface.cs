/*
 * Declares transfer request builders from the session database: uploading a named file under a
 * parent given as an item object or id, or at the root; updating an item's content; and
 * downloading by item id or item object.
 */
using CloudCore.SessionDB;
using CloudCore.Util;
using CloudCore.Data;

namespace CloudCore.Impl
{
	/// <summary>
	/// UpDownload URL工厂接口。
	/// </summary>
	public interface CloudUpDownloadUrlFactoryInterface
	{
		CloudUrlData GetUploadUrl(CloudSessionDataBase sessionDbV, CloudItemInfo parentItemV, string fileNameV);

		CloudUrlData GetUploadUrl(CloudSessionDataBase sessionDbV, string parentItemIdV, string fileNameV);

		CloudUrlData GetUploadRootUrl(CloudSessionDataBase sessionDbV, string fileNameV);

		CloudUrlData GetUpdateUrl(CloudSessionDataBase sessionDbV, CloudItemInfo itemV, string fileNameV);

		CloudUrlData GetDownloadUrl(CloudSessionDataBase sessionDbV, string itemIdV);

		CloudUrlData GetDownloadUrl(CloudSessionDataBase sessionDbV, CloudItemInfo itemV);
	}
}

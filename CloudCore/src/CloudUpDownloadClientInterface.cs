/*
 * Declares synchronous upload, content update and download of a local file against an item id,
 * each reporting through a status callback, plus file-type checking and cancelling by task id. The
 * overloads differ in whether the caller supplies the task id and whether the upload targets the
 * root.
 */
namespace CloudCore
{
	/// <summary>
	/// CloudUpDownloadClient接口。
	/// </summary>
	public interface CloudUpDownloadClientInterface
	{
		bool ValidFileTypeIsSupported(string fileNameV);

		void CancelTask(string taskIdV);

		string UploadFileSync(string itemIdV, string localFilePathV, CloudUpDownloadStatusInterface cudiV);
		string UploadFileSync(string itemIdV, string localFilePathV, CloudUpDownloadStatusInterface cudiV, bool isToRootV);
		string UploadFileSync(string taskIdV, string itemIdV, string localFilePathV, CloudUpDownloadStatusInterface cudiV, bool isToRootV);

		string UpdataFileContentSync(string itemIdV, string localFilePathV, CloudUpDownloadStatusInterface cudiV);
		string UpdataFileContentSync(string taskIdV, string itemIdV, string localFilePathV, CloudUpDownloadStatusInterface cudiV);

		string DownloadFileSync(string itemIdV, string localFilePathV, CloudUpDownloadStatusInterface cudiV);
		void DownloadFileSync(string taskIdV, string itemIdV, string localFilePathV, CloudUpDownloadStatusInterface cudiV);
	}
}

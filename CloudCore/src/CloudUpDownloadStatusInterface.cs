/*
 * Declares per-task transfer callbacks: start, progress, error, cancel confirmation, and an end
 * call that carries an item id.
 */
namespace CloudCore
{
	/// <summary>
	/// 上传下载状态通知接口。
	/// </summary>
	public interface CloudUpDownloadStatusInterface
	{
		void ProgressChanged(int progressV, string taskIdV);

		void Error(CloudException exceptionV, string taskIdV);

		void CancelOK(string taskIdV);

		void StartLoad(string taskIdV);

		void EndLoad(string taskIdV, string itemIdV);
	}
}

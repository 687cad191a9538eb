namespace CloudCore.Impl
{
	/// <summary>
	/// Task取消操作接口
	/// </summary>
	public interface CloudUpDownloadTaskCancelInterface
	{
		/// <summary>
		/// Stops the task; any cancel acknowledgement goes to the status interface's CancelOK.
		/// </summary>
		void Cancel();
	}
}

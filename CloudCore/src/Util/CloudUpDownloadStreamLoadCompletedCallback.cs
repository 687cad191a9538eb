namespace CloudCore.Util
{
	// 下载流完成时响应的委托
	public delegate void CloudUpDownloadStreamLoadCompleted(CloudStreamLoadCompletedArgs argsV);
	// 上传流完成时响应的委托
	public delegate void CloudUploadStreamCompletedReponse(string responseDataV);
}

using System;
using CloudCore;

/// <summary>
/// The progress and end of a transfer: progress goes to the host's callback with its argument, the
/// end and its item id are kept and signal the waiter.
/// </summary>
public unsafe partial class CCloudUpDownloadStatus
{
    /// <summary>
    /// The host's progress callback: the progress in percent and the argument given with it.
    /// </summary>
    public delegate void LoadCallBack(int progressV, void* lpCallBackArgV);

    private LoadCallBack m_lpCallBack;

    public void SetCallBack(LoadCallBack lpCallBackV, void* lpCallBackArgV)
    {
        m_lpCallBack = lpCallBackV;
        m_lpCallBackArg = lpCallBackArgV;
    }

    public virtual void ProgressChanged(int progressV, string taskIdV)
    {
        LoadCallBack lpCallBack = m_lpCallBack;
        if (lpCallBack != null)
            lpCallBack(progressV, m_lpCallBackArg);
    }

    /// <summary>
    /// The result and the item id are set before the event is signalled, as in CancelOK.
    /// </summary>
    public virtual void EndLoad(string taskIdV, string itemIdV)
    {
        m_message = itemIdV;
        m_result = true;
        void* hEvent = m_hEvent;
        if (hEvent != null)
            Module1.SetEvent(hEvent);
    }
}

/*
 * Records how one upload or download task ended and signals a native event handle so a waiting
 * thread can wake. The handle is set with SetWaiteEvent before the task runs; Error and CancelOK
 * signal it, after which GetLoadResult and GetIsCancel report the outcome.
 */
using System;
using System.Runtime.InteropServices;
using CloudCore;

public unsafe partial class CCloudUpDownloadStatus : CloudUpDownloadStatusInterface, IDisposable
{
    /// <summary>
    /// Stays null until SetWaiteEvent is called; both signalling callbacks skip the signal while it
    /// is null.
    /// </summary>
    private void* m_hEvent;
    private CloudUpDownloadClientInterface m_upDownloadClient;
    private void* m_lpCallBackArg;
    private string m_message;
    private bool m_result;
    private bool m_Result_Cancel;
    
    public CCloudUpDownloadStatus(CloudUpDownloadClientInterface upDownloadClientV)
    {
        m_hEvent = null;
        m_upDownloadClient = upDownloadClientV;
        m_lpCallBack = null;
        m_lpCallBackArg = null;
        m_result = false;
        m_Result_Cancel = false;
    }

    void sp()
    {
    }

    public void SetWaiteEvent(void* hEventV)
    {
        m_hEvent = hEventV;
    }

    public virtual void StartLoad(string taskIdV)
    {
    }

    public virtual void Error(CloudException exceptionV, string taskIdV)
    {
        // Error leaves m_result false, so after this signal GetLoadResult reports failure.
        void* hEvent = m_hEvent;
        if (hEvent != null)
            Module1.SetEvent(hEvent);
    }

    public virtual void CancelOK(string taskIdV)
    {
        // A cancel counts as a finished result, so GetLoadResult and GetIsCancel both return true
        // afterwards.
        m_result = true;
        m_Result_Cancel = true;
        void* hEvent = m_hEvent;
        if (hEvent != null)
            Module1.SetEvent(hEvent);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetLoadResult()
    {
        return m_result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetIsCancel()
    {
        return m_Result_Cancel;
    }

    public string GetMessage()
    {
        return m_message;
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool t)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

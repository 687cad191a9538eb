using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Runtime.InteropServices;

using System.Security;


// Implements commands associated with the UI.
public class AvCmdAction : AvalonPage.CCmdAction
{
    /// <summary>
    /// Raw handle of the native parent window that receives every command message. It may be null
    /// or stale, so each send checks it with IsWindow first.
    /// </summary>
    private unsafe HWND__* m_hParentWnd;

    [DllImport("user32.dll")]
    private static extern unsafe int IsWindow(HWND__* hWnd);

    [DllImport("user32.dll")]
    private static extern unsafe IntPtr SendMessageA(HWND__* hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// The handle may be replaced later through SetWnd, so any window that can become the parent is
    /// accepted here.
    /// </summary>
    public unsafe AvCmdAction(HWND__* hWnd)
    {
        this.m_hParentWnd = hWnd;
    }
    // SwitchThumbExecuted - Executed routed event handler for SwitchThumb 
    // command
    public override void SwitchThumbExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        unsafe
        {
           // SendMessageA blocks until the parent window's procedure returns, so the parent's
           // handling runs before this handler finishes.
           if(IsWindow(m_hParentWnd)!=0)
               SendMessageA(m_hParentWnd, 21504, IntPtr.Zero, IntPtr.Zero  ); 
        }
    }

    // SaveAsExecuted - Executed routed event handler for SaveAs commands.
    public override void SaveAsExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        unsafe
        {
           if(IsWindow(m_hParentWnd)!=0)
               SendMessageA(m_hParentWnd, 21504+5, IntPtr.Zero, IntPtr.Zero  ); 
        }
    }

    // DeleteExecuted - Executed routed event handler for Delete commands.
    public override void DeleteExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        unsafe
        {
           if(IsWindow(m_hParentWnd)!=0)
               SendMessageA(m_hParentWnd, 21504+6, IntPtr.Zero, IntPtr.Zero  ); 
        }
    }

    // AddAudioExecuted - Executed routed event handler for AddAudio.
    public override void AddAudioExecuted(object sender, ExecutedRoutedEventArgs e)
    {        
       unsafe
        {
           if(IsWindow(m_hParentWnd)!=0)
               SendMessageA(m_hParentWnd, 21504+1, IntPtr.Zero, IntPtr.Zero  ); 
        }
    }

    // DeleteAudioExecuted - Executed routed event handler for DeleteAudio.
    public override void DeleteAudioExecuted(object sender, ExecutedRoutedEventArgs e)
    {        
       unsafe
        {
           if(IsWindow(m_hParentWnd)!=0)
               SendMessageA(m_hParentWnd, 21504+2, IntPtr.Zero, IntPtr.Zero  ); 
        }
    }

    // PlayAudioExecuted - Executed routed event handler for PlayAudio.
    public override void PlayAudioExecuted(object sender, ExecutedRoutedEventArgs e)
    {        
       unsafe
        {
           if(IsWindow(m_hParentWnd)!=0)
               SendMessageA(m_hParentWnd, 21504+3, IntPtr.Zero, IntPtr.Zero  ); 
        }
    }

    // PropertiesExecuted - Executed routed event handler for Properties command.
    public override void PropertiesExecuted(object sender, ExecutedRoutedEventArgs e)
    {        
       unsafe
        {
           if(IsWindow(m_hParentWnd)!=0)
               SendMessageA(m_hParentWnd, 21504+4, IntPtr.Zero, IntPtr.Zero  ); 
        }
    }

    /// <summary>
    /// Replaces the target of all later command messages. Passing null leaves the object in place,
    /// but IsWindow then fails and every command is dropped.
    /// </summary>
    unsafe public void SetWnd(HWND__* hWnd)
    {
        m_hParentWnd = hWnd;
    }
}

/*
 * Holds shared static state for a hosted page, an undo/redo record that replays annotation changes
 * against that page's annotation store, and a per-module stack of cleanup handlers run at
 * shutdown. UndoInfo reads AvPageHost.hostedPage, so that field must be set before Redo or Undo is
 * called, and it sets AvPageHost.bUndoOrRedo to 1 during each replay and back to 0 afterwards.
 * ModuleUninitializer is built once by its static constructor, which subscribes to unload events;
 * AddHandler pushes handlers under a lock that the unload handler also takes before invoking them.
 */
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Collections.ObjectModel;
using System.Windows.Annotations;
using System.Windows.Annotations.Storage;
using System.Security;

// Wrapper for AvPage class, defining containers and other 
// objects required for housting it.

    public enum ActionType
    {
        /// <summary>
        /// nAction stores one of these values as an int; Redo and Undo cast it back and take no
        /// action for any other number.
        /// </summary>
        DELETE_ANNOT = 0,
        CREATE_ANNOT = 1,
        ADD_ANCHOR = 2
    }

//     general-purpose object, to keep undo information
//

    public class UndoInfo
    {
        public Annotation ann; 
        public int nAction;
        public AnnotationResource  res;

        public UndoInfo()
        {
            this.ann = null;
            this.res = null;
        }
        
        /// <summary>
        /// Redo repeats the recorded action: a deleted annotation is deleted again by Id, a created
        /// one is added again, and a saved anchor is appended again.
        /// </summary>
        public  void Redo()
        {
        AvPageHost.bUndoOrRedo = 1;
        switch ((ActionType)nAction)
    		{
                case ActionType.DELETE_ANNOT:
                    AvPageHost.hostedPage.AnnotStore.DeleteAnnotation(this.ann.Id);
                    break;
        		case ActionType.CREATE_ANNOT:
        			AvPageHost.hostedPage.AnnotStore.AddAnnotation(this.ann); 
        			break;
                case ActionType.ADD_ANCHOR:
                    // Redo of ADD_ANCHOR adds the saved anchor again.
                    AnnotationResource resource = this.res;
                    if (null != resource)
                        this.ann.Anchors.Add(resource);
        			break;
        		default:
        			break;
        	}
        AvPageHost.bUndoOrRedo = 0;
        }
        
        /// <summary>
        /// Undo performs the inverse of Redo, and does nothing at all when ann is null.
        /// </summary>
        public  void Undo()
        {
            if (this.ann != null)
            {
            AvPageHost.bUndoOrRedo = 1;
        	switch ((ActionType)nAction)
        		{
                case ActionType.DELETE_ANNOT:
                    AvPageHost.hostedPage.AnnotStore.AddAnnotation(this.ann);
                    break;
        		case ActionType.CREATE_ANNOT:
        			AvPageHost.hostedPage.AnnotStore.DeleteAnnotation(this.ann.Id); 
        			break;
                case ActionType.ADD_ANCHOR:
                    // Undo of ADD_ANCHOR removes the saved anchor. A null resource or an anchor
                    // that is no longer attached leaves the list unchanged.
                    if (null != this.res)
                    {
                        int index = this.ann.Anchors.IndexOf(this.res);
                        if (-1 != index)
                            this.ann.Anchors.RemoveAt(index);
                    }
        			break;
        		default:
        			break;
        		}
            AvPageHost.bUndoOrRedo = 0;
            }
        }

    }

    public class AvPageHost
    {
        public static AvalonPage.AvPage hostedPage;
        public static HwndSource source;
        public static unsafe HWND__* hParentWnd;
        public static Collection<UndoInfo> annotationes;
        public static int annotIndex;
        public static int bUndoOrRedo;

        public AvPageHost()
        {
        }
    }

namespace CrtImplementationDetails
{
    /// <summary>
    /// Because this derives from Stack, enumerating it yields handlers in reverse order of
    /// AddHandler calls.
    /// </summary>
    class ModuleUninitializer : System.Collections.Stack 
    {
		static readonly object _lock = new object();
		static internal readonly ModuleUninitializer _ModuleUninitializer;
		
		[SecurityCritical]
		static ModuleUninitializer() 
		{
			_ModuleUninitializer = new ModuleUninitializer();
		}
		
		[SecuritySafeCritical]
		internal void AddHandler(EventHandler handler) 
		{
			bool taken = false;
			try 
			{
				System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
				// This overload sets taken only once the lock is actually held, so the finally
				// block calls Exit only when Enter succeeded.
				System.Threading.Monitor.Enter(_lock, ref taken);
				// Prepares the delegate so it can run inside a constrained execution region when
				// invoked later at unload.
				System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(handler);
				Push(handler);
			} 
			finally 
			{
				if (taken) 
				{
					System.Threading.Monitor.Exit(_lock);
				}
			}
		}
		
		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
			EventHandler handler = new EventHandler(SingletonDomainUnload);
			// The same handler is attached to both DomainUnload and ProcessExit, so each event
			// runs the full stack.
			System.AppDomain.CurrentDomain.DomainUnload += handler;
			System.AppDomain.CurrentDomain.ProcessExit += handler;
		}
		
		[SecurityCritical]
		[System.Runtime.ConstrainedExecution.PrePrepareMethod]
		private void SingletonDomainUnload(object source, EventArgs arguments) 
		{
			bool taken = false;
			try 
			{
				System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
				System.Threading.Monitor.Enter(_lock, ref taken);
				// Stack enumeration is last-in first-out: with handlers A then B pushed, B runs
				// before A.
				foreach (EventHandler eventHandler in this) 
				{
					eventHandler.Invoke(source, arguments);
				}
			} 
			finally 
			{
				if (taken) 
				{
					System.Threading.Monitor.Exit(_lock);
				}
			}
		}
	}
}

using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using WindowMessaging;

namespace HealthBook
{		
	//*********************************************************
	// Exception class
	public class DeviceVolumeMonitorException : ApplicationException
	{		
		public DeviceVolumeMonitorException( string aMessage )
		: base( aMessage )
		{}
	}
}

namespace WindowMessaging
{
	//*********************************************************
	// Low level window handler for capturing system messages
	internal class MessageWindow : NativeWindow
	{				
		private HealthBook.DeviceVolumeMonitor mParent;
		// The system's device-change message, its event types and the volume device type.
		private const int WM_DEVICECHANGE = 0x0219;
		private const int DBT_DEVICEARRIVAL = 0x8000;
		private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
		private const int DBT_DEVTYP_VOLUME = 0x0002;
        
		public MessageWindow( HealthBook.DeviceVolumeMonitor aParent )
		{
			mParent = aParent;
		}

		protected override void WndProc( ref Message m )
		{
			// Default processing runs before any event is raised, so a handler that throws cannot
			// stop the window's own handling of the message.
			base.WndProc( ref m );
			// WParam holds the event type; on arrival and removal LParam points to a
			// DEV_BROADCAST_HDR (device type at offset 4), for a volume a DEV_BROADCAST_VOLUME whose
			// unit mask (offset 12) has one bit per drive letter, bit 0 = A.
			if ( m.Msg == WM_DEVICECHANGE && ( (int)m.WParam == DBT_DEVICEARRIVAL || (int)m.WParam == DBT_DEVICEREMOVECOMPLETE )
				&& Marshal.ReadInt32( m.LParam, 4 ) == DBT_DEVTYP_VOLUME )
			{
				int unitMask = Marshal.ReadInt32( m.LParam, 12 );
				for ( int drive = 0; drive < 26; drive++ )
					if ( ( unitMask & ( 1 << drive ) ) != 0 ) mParent.RaiseVolumeEvent( (int)m.WParam == DBT_DEVICEARRIVAL, drive );
			}
		}
	}
}

namespace HealthBook
{
	//*********************************************************
	// DeviceVolumeMonitor: to capture any insertion and removal events 
	// 
	// Argument:
	// - (int)  the drive letter index where the event occoured (0 = A, 1 = B, etc.)
	public delegate void DeviceVolumeAction (int driveLetterIndex);

	public class DeviceVolumeMonitor : IDisposable
	{		
		private MessageWindow mMonitorWindow;
		private IntPtr mHandle;
		private bool mDisposed = false;
		private bool mEnabled = false;
		private bool mAsyncMode = false;
		
		// The insertion and removal events:
		private DeviceVolumeAction mOnVolumeInserted;
		private DeviceVolumeAction mOnVolumeRemoved;

		// Events:
		public event DeviceVolumeAction OnVolumeInserted	{
			add { mOnVolumeInserted = (DeviceVolumeAction)System.Delegate.Combine (mOnVolumeInserted, value); }
			remove { mOnVolumeInserted = (DeviceVolumeAction)System.Delegate.Remove (mOnVolumeInserted, value); }
		}

		public event DeviceVolumeAction OnVolumeRemoved {
			add 	{ mOnVolumeRemoved =  (DeviceVolumeAction)System.Delegate.Combine (mOnVolumeRemoved, value); }
			remove  { mOnVolumeRemoved =  (DeviceVolumeAction)System.Delegate.Remove (mOnVolumeRemoved, value); }
		}
		
		// Properties
		public bool Enabled
		{
			get { return mEnabled; }
			set 
			{ 				
				// Turn it on
				if ( !mEnabled && value )
				{
					// AssignHandle routes the window's messages through MessageWindow.WndProc. It
					// is skipped if a handle is already attached.
					if ( mMonitorWindow.Handle == IntPtr.Zero ) mMonitorWindow.AssignHandle( mHandle );
					mEnabled = true;
				}

				// Turn it off
				if ( mEnabled && !value )
				{
					// ReleaseHandle only detaches the message hook. The window itself stays open.
					if ( mMonitorWindow.Handle != IntPtr.Zero ) mMonitorWindow.ReleaseHandle();
					mEnabled = false;
				}
			}
		}

		public bool AsynchronousEvents 
		{ 
			get { return mAsyncMode; }
			set { mAsyncMode = value; }
		}
		
		// Constructors
		public DeviceVolumeMonitor()
		{
			// Takes the form that is active at construction time. It throws if no form is active
			// yet, for example before the main form is shown.
			if ( Form.ActiveForm != null ) mHandle = Form.ActiveForm.Handle;
			else throw new DeviceVolumeMonitorException( "An active window is required in order to ride the message stream." );
			PerformInit();
		}
		
		public DeviceVolumeMonitor( IntPtr aHandle )
		{
			if ( aHandle != IntPtr.Zero ) mHandle = aHandle;
			else throw new DeviceVolumeMonitorException( "Invalid window handle." );
			PerformInit();
		}
		
		private void PerformInit()
		{
			mMonitorWindow = new MessageWindow( this );							// init the window handler
			mDisposed = false;													// reset the disposed flag
			// mEnabled is reset before Enabled is set to true, so the setter sees an off-to-on
			// change and attaches the handle.
			mEnabled = false;
			mAsyncMode = false;
			Enabled = true; 
		}
		
		// General functions 
		internal void RaiseVolumeEvent( bool mode, int driveLetterIndex )
		{
			// Nothing to raise when no handler is subscribed to this event.
			if ( ( mode ? mOnVolumeInserted : mOnVolumeRemoved ) == null ) return;
			// In async mode handlers run on a thread-pool thread, not the UI thread. BeginInvoke
			// takes a delegate with one target only, so each handler is begun on its own.
			if ( mAsyncMode )
				if ( mode ) 
					foreach ( DeviceVolumeAction handler in mOnVolumeInserted.GetInvocationList() ) handler.BeginInvoke ( driveLetterIndex, null, null );	// raise async, one call per handler
				else
					foreach ( DeviceVolumeAction handler in mOnVolumeRemoved.GetInvocationList() ) handler.BeginInvoke ( driveLetterIndex, null, null );	// raise async, one call per handler	
			else
				if ( mode ) 
					mOnVolumeInserted ( driveLetterIndex );							// raise sync
				else
					mOnVolumeRemoved ( driveLetterIndex );							// raise sync
		}

		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		protected virtual void Dispose( bool aDisposing )
		{
			// Only the first call releases the handle; later calls just keep mDisposed true.
			if ( !mDisposed && mMonitorWindow.Handle != IntPtr.Zero )
			{
				mMonitorWindow.ReleaseHandle();
				mMonitorWindow = null;
			}
			mDisposed = true;
		}
		~DeviceVolumeMonitor()
		{
			Dispose( false );
		}
	}
}

/*
 * Forwards a registered window message to a DeviceVolumeMonitor as a volume event, passing the
 * message's WParam as an integer.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ResourceStrings;
using HealthBook;

namespace DeviceVolumeWatch
{
	internal class DeviceMessageWindow: NativeWindow
	{
		private DeviceVolumeMonitor monitor;
		private uint messageId;

		[DllImport("user32.dll", EntryPoint = "RegisterWindowMessage", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern uint RegisterWindowMessage(string messageName);

		public DeviceMessageWindow(DeviceVolumeMonitor monitor)
		{
			this.monitor = monitor;
		}

		protected override void WndProc(ref Message message)
		{
			base.WndProc(ref message);
			// Zero means not yet registered, so registration happens on the first message
			// received; a failed registration returns zero and is retried on the next message.
			if (this.messageId == 0)
			{
				this.messageId=DeviceMessageWindow.RegisterWindowMessage(xubwESQ17oU7rKEFA9R.A35QShIaR4(13682));
			}
			if (message.Msg==(int) this.messageId)
			{
				// Every other message gets only default handling.
				this.monitor.RaiseVolumeEvent(false, message.WParam.ToInt32());
			}
		}
	}
}

using System.Windows.Controls;
using System.Windows.Input;

namespace ValteLio.Controls
{
	public partial class BaseStatusControl : UserControl
	{
		/// <summary>
		/// Holds the touch this control has captured; null when none is held, which also stops
		/// OnLostTouchCapture from re-capturing.
		/// </summary>
		private TouchDevice currentDevice;

		public BaseStatusControl()
		{
			InitializeComponent();
		}
		protected override void OnPreviewTouchDown(TouchEventArgs e)
		{
			// Drop any earlier capture first so only the newest touch is held.
			this.ReleaseCurrentDevice();
			this.CaptureCurrentDevice(e);
		}
		protected override void OnPreviewTouchUp(TouchEventArgs e)
		{
			this.ReleaseCurrentDevice();
		}
		/// <summary>
		/// Capture lost while a touch is still held is taken back, so the control keeps the touch
		/// until it lifts.
		/// </summary>
		protected override void OnLostTouchCapture(TouchEventArgs e)
		{
			if (this.currentDevice != null)
			{
				this.CaptureCurrentDevice(e);
			}
		}
		private void ReleaseCurrentDevice()
		{
			if (this.currentDevice != null)
			{
				// Field is cleared before releasing, because releasing raises LostTouchCapture and
				// a set field would re-capture the device.
				TouchDevice touchDevice = this.currentDevice;
				this.currentDevice = null;
				this.ReleaseTouchCapture(touchDevice);
			}
		}
		private void CaptureCurrentDevice(TouchEventArgs e)
		{
			// The device is stored only if capture succeeded, so a failed capture leaves the field
			// null.
			bool flag = this.CaptureTouch(e.TouchDevice);
			if (flag)
			{
				this.currentDevice = e.TouchDevice;
			}
		}
	}
}

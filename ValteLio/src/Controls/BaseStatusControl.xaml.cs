using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ValteLio.Controls
{
	public partial class BaseStatusControl : UserControl
	{
		/// <summary>
		/// Holds the touch this control has captured; null when none is held, which also stops
		/// OnLostTouchCapture from re-capturing.
		/// </summary>
		private TouchDevice currentDevice;

		/// <summary>
		/// The on/off slide switch that CloseLidStatusControl and Power4GearStatusControl show:
		/// the thumb covers the left half when off and the right half when on.
		/// </summary>
		private bool _switchOn;
		private Point? _dragStart;
		private bool _dragged;
		private TranslateTransform _thumbOffset = new TranslateTransform();
		private static Brush _onBrush = new SolidColorBrush(Color.FromArgb(255, 53, 148, 207));
		private static Brush _offBrush = new SolidColorBrush(Color.FromArgb(255, 155, 155, 155));

		public BaseStatusControl()
		{
			InitializeComponent();
			switchThumb.RenderTransform = _thumbOffset;
			SizeChanged += BaseStatusControl_SizeChanged;
		}

		/// <summary>
		/// Setting it moves the thumb without raising OnSwitchChanged.
		/// </summary>
		protected bool SwitchOn
		{
			get { return _switchOn; }
			set
			{
				_switchOn = value;
				_thumbOffset.X = value ? MaxThumbOffset : 0;
				switchTrack.Background = value ? _onBrush : _offBrush;
			}
		}

		/// <summary>
		/// Called when a click or a drag has turned the switch.
		/// </summary>
		protected virtual void OnSwitchChanged()
		{
		}

		private double MaxThumbOffset
		{
			get { return ActualWidth / 2; }
		}

		private void BaseStatusControl_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			switchThumb.Width = ActualWidth / 2;
			SwitchOn = _switchOn;
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			_dragStart = e.GetPosition(this);
			_dragged = false;
		}

		/// <summary>
		/// The parent tile hands on its mouse moves, so a drag goes on outside the switch.
		/// </summary>
		public void ParentOnMouseMove(MouseEventArgs e)
		{
			if (_dragStart == null)
				return;
			double moved = e.GetPosition(this).X - _dragStart.Value.X;
			if (Math.Abs(moved) >= SystemParameters.MinimumHorizontalDragDistance)
				_dragged = true;
			if (_dragged)
				_thumbOffset.X = Math.Min(Math.Max((_switchOn ? MaxThumbOffset : 0) + moved, 0), MaxThumbOffset);
		}

		/// <summary>
		/// The parent tile ends the drag when the button is released or the mouse leaves it. A
		/// drag turns the switch when the thumb ends past half; a click, released without a drag,
		/// turns it over.
		/// </summary>
		public void ParentLostMouse()
		{
			if (_dragStart == null)
				return;
			_dragStart = null;
			bool on = _switchOn;
			if (_dragged)
				on = _thumbOffset.X > MaxThumbOffset / 2;
			else if (Mouse.LeftButton == MouseButtonState.Released)
				on = !_switchOn;
			bool changed = on != _switchOn;
			SwitchOn = on;
			if (changed)
				OnSwitchChanged();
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
			if (this.CaptureTouch(e.TouchDevice))
			{
				this.currentDevice = e.TouchDevice;
			}
		}
	}
}

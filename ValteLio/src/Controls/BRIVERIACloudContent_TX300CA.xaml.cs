/*
 * Shows a modal panel with two launch buttons, each enabled only when a registry value under HKLM
 * leads to an executable that exists on disk. The constructor sizes and centers the window for the
 * screen orientation and ties it to the root window, which closes it and rescales it on a
 * resolution change. SourceInitialized creates the background worker and resolves both paths once;
 * the button clicks then use those cached paths.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Forms;
using System.Windows.Controls;

namespace ValteLio.Controls
{
	public partial class BRIVERIACloudContent_TX300CA : System.Windows.Window
	{
		
		#region Window Initialize
		public BRIVERIACloudContent_TX300CA()
		{
			InitializeComponent();
			// Sizing in the constructor gives the window its size and centered position before it
			// is shown.
			UpdateScale();
			this.SourceInitialized += new EventHandler(BRIVERIACloudContent_TX300CA_SourceInitialized);
			StaticTools.RootWindow.Closed += new System.EventHandler(RootWindow_Closed);
			StaticTools.RootWindow.ResolutionChangeEvent += new MainWindow.ResolutionChangeHandler(RootWindow_ResolutionChangeEvent);
			// Once closed, the dialog lets go of the root window's events.
			this.Closed += (sender, e) =>
			{
				StaticTools.RootWindow.Closed -= RootWindow_Closed;
				StaticTools.RootWindow.ResolutionChangeEvent -= RootWindow_ResolutionChangeEvent;
			};
		}

		private void UpdateScale()
		{
			// Landscape screens get the wide layout; portrait or square screens swap each base
			// width and height, e.g. the window becomes 966 by 1282 base units instead of 1282 by
			// 966.
			if (System.Windows.SystemParameters.PrimaryScreenWidth > System.Windows.SystemParameters.PrimaryScreenHeight)
			{
				this.Width = 1282 *StaticTools.PercentWidth;
				this.Height = 966 * StaticTools.PercentHeight;
				IconCloudServiceImage.Width = 292 * StaticTools.PercentWidth;
				IconCloudServiceImage.Height = 215 * StaticTools.PercentHeight;
				WebStorageButton.Width = 484 * StaticTools.PercentWidth;
				WebStorageButton.Height = 425 * StaticTools.PercentHeight;
				LiveUpdateButton.Width = 484 * StaticTools.PercentWidth;
				LiveUpdateButton.Height = 425 * StaticTools.PercentHeight;
			}
			else
			{
				this.Width = 966 * StaticTools.PercentWidth;
				this.Height = 1282 * StaticTools.PercentHeight;
				IconCloudServiceImage.Width = 215 * StaticTools.PercentWidth;
				IconCloudServiceImage.Height = 292 * StaticTools.PercentHeight;
				WebStorageButton.Width = 425 * StaticTools.PercentWidth;
				WebStorageButton.Height = 484 * StaticTools.PercentHeight;
				LiveUpdateButton.Width = 425 * StaticTools.PercentWidth;
				LiveUpdateButton.Height = 484 * StaticTools.PercentHeight;
			}
			// Manual startup location lets Left and Top below take effect, e.g. on a 1920-wide
			// screen with PercentWidth 1, Left = (1920 - 1282) / 2 = 319.
			this.WindowStartupLocation = WindowStartupLocation.Manual;
			this.Left = (System.Windows.SystemParameters.PrimaryScreenWidth - this.Width) / 2;
			this.Top = (System.Windows.SystemParameters.PrimaryScreenHeight - this.Height) / 2;
			// Fonts and the title margin scale by PercentWidth alone, so text size follows screen
			// width in both orientations.
			welcomeTBK.FontSize = 48 * StaticTools.PercentWidth;
			CloudServiceTBK.FontSize = 96 * StaticTools.PercentWidth;
			CloudTitleSP.Margin = new Thickness(0, 0, 0, 10 * StaticTools.PercentWidth);
			WebStorageTextTitle.FontSize = 36 * StaticTools.PercentWidth;
			WebStorageTextContent.FontSize = 19 * StaticTools.PercentWidth;
			LiveUpdateTitle.FontSize = 36 * StaticTools.PercentWidth;
			LiveUpdateTextContent.FontSize = 19 * StaticTools.PercentWidth;
			closeBtn.Width = 36 * StaticTools.PercentWidth;
			closeBtn.Height = 36 * StaticTools.PercentHeight;
			this.UpdateLayout();
		}


		private void RootWindow_ResolutionChangeEvent()
		{
			UpdateScale();
		}
		private void RootWindow_Closed(object sender, EventArgs e)
		{
			this.Close();
		}

		private void BRIVERIACloudContent_TX300CA_SourceInitialized(object sender, EventArgs e)
		{
			// The worker only exists from here on, which is why LiveUpdateButton_Click_1 checks it
			// for null.
			_background_click = new BackgroundWorker();
			_background_click.WorkerReportsProgress = true;
			_background_click.WorkerSupportsCancellation = true;
			_background_click.DoWork += new DoWorkEventHandler(background_DoWork_click);

			// Paths are resolved once, so a launcher removed later keeps its button enabled until
			// the dialog is opened again.
			_strWebStorageFilePath = GetWebStoragePath();
			if (!string.IsNullOrEmpty(_strWebStorageFilePath) && File.Exists(_strWebStorageFilePath))
			{
				this.WebStorageButton.IsEnabled = true;
				this.WebStorageButton.Opacity = App.EnabledOpacity;
			}
			else
			{
				this.WebStorageButton.IsEnabled = false;
				this.WebStorageButton.Opacity = App.DisabledOpacity;
			}

			_strLiveUpdateFilePath = GetLiveUpdatePath();
			if (!string.IsNullOrEmpty(_strLiveUpdateFilePath) && File.Exists(_strLiveUpdateFilePath))
			{
				this.LiveUpdateButton.IsEnabled = true;
				this.LiveUpdateButton.Opacity = App.EnabledOpacity;
			}
			else
			{
				this.LiveUpdateButton.IsEnabled = false;
				this.LiveUpdateButton.Opacity = App.DisabledOpacity;
			}
		}
		#endregion

		#region Web Storage
		private string _strWebStorageFilePath = "";
		private void WebStorageButton_Click_1(object sender, RoutedEventArgs e)
		{
			StaticTools.RunProcessWithShow(_strWebStorageFilePath, true);
		}

		/// <summary>
		/// Returns the full executable path, or null when the registry value is missing, empty or
		/// unreadable, or the resulting file does not exist.
		/// </summary>
		private string GetWebStoragePath()
		{
			string retPath = null;
			string webKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\ECAREME\OmniStore\YoStore";
			try
			{
				// Registry.GetValue returns null for an absent key and the default "" for an
				// absent value; a non-string value or a denied read throws, and the empty catch
				// leaves retPath null.
				retPath = (string)Registry.GetValue(webKey, "Path", "");
			}
			catch
			{
			}

			if (!string.IsNullOrEmpty(retPath))
			{
				// The file name is appended directly, so the stored value must already end with a
				// directory separator.
				retPath += @"BriveriaWSPanel.exe";
				if (!File.Exists(retPath))
				{
					retPath = null;
				}
			}

			if (string.IsNullOrEmpty(retPath) || !File.Exists(retPath))
			{
				retPath = null;
			}

			return retPath;
		}
		#endregion

		#region LiveUpdate
		private string _strLiveUpdateFilePath = "";
		private BackgroundWorker _background_click = null;
		private void LiveUpdateButton_Click_1(object sender, RoutedEventArgs e)
		{
			if (_background_click == null)
			{
				return;
			}

			// RunWorkerAsync throws while the worker is busy, so clicks during a running launch
			// are ignored.
			if (!_background_click.IsBusy)
			{
				StaticTools.RootWindow.SetClose();
				_background_click.RunWorkerAsync();
			}
		}


		/// <summary>
		/// Runs on a worker thread: starts the executable, pauses 500 ms, then sends a window
		/// message registered by name; RegisterWindowMessage returns the same id for the same
		/// string in every process.
		/// </summary>
		private void background_DoWork_click(object sender, DoWorkEventArgs e)
		{
			Process.Start(_strLiveUpdateFilePath);
			Thread.Sleep(500);

			string msg = "Show BRIVERIA LiveUpdate Window Message";
			int WM_LIVE_UPDATE_SHOW_WINDOW = Win32Api.RegisterWindowMessage(msg);
			Win32Api.SendMessage(
			new IntPtr(0xFFFF),
			(uint)WM_LIVE_UPDATE_SHOW_WINDOW,
			1,
			0);

		}


		/// <summary>
		/// Unlike GetWebStoragePath, the registry value here is already the full executable path;
		/// null unless that file exists.
		/// </summary>
		private string GetLiveUpdatePath()
		{
			string retPath = null;
			string liveKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\BRIVERIA\BRIVERIA Live Update";
			try
			{
				retPath = (string)Registry.GetValue(liveKey, "Path", "");
			}
			catch
			{
			}

			if (string.IsNullOrEmpty(retPath) || !File.Exists(retPath))
			{
				retPath = null;
			}
			return retPath;
		}
		#endregion

		private void Button_Click_1(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}

/*
 * A WPF dialog that shows whether MaxxAudio is on and which mode is active, and lets the user turn
 * it off or pick one of five modes. Once the window handle exists, a background worker reads the
 * on flag and mode from BriveriaMaxxAudioManager into both the current fields and the first-read
 * fields. When the read completes, the buttons are enabled and the matching one is highlighted.
 * Each mode button writes to the device at once under a shared mutex. The close button puts back
 * the first-read on/off state if anything changed, while Done and Escape keep the new setting.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Interop;

namespace ValteLio.Controls
{
	public partial class MaxxAudioWindows2 : Window
	{
        /// <summary>
        /// Extended-style flag that is OR-ed into the window's existing extended style once the
        /// handle exists.
        /// </summary>
        private const int WS_EX_TOOLWINDOW = 0x80;

        /// <summary>
        /// Every handler that talks to the device and updates _on and _currType holds this mutex,
        /// so each compare, write and update runs as one step.
        /// </summary>
        private System.Threading.Mutex mut = new System.Threading.Mutex();
		/// <summary>
		/// Created only in the SourceInitialized handler, so it is null before then; that is why
		/// every cancel check tests it for null first.
		/// </summary>
		private System.ComponentModel.BackgroundWorker _background;
        /// <summary>
        /// The current on/off state, set by the startup read and after each successful device
        /// write.
        /// </summary>
        bool _on;
        /// <summary>
        /// MaxxAudio Type Value
        /// 0: EMaxxAudioType.movie
        /// 1: EMaxxAudioType.music
        /// 2: EMaxxAudioType.gaming
        /// 3: EMaxxAudioType.speech
        /// </summary>
        EMaxxAudioType _currType;
        /// <summary>
        /// _firstOn and _firstType keep the setting as it was first read; the close button compares
        /// against them to decide whether to write it back.
        /// </summary>
        bool _firstOn;
        EMaxxAudioType _firstType;

        /// <summary>
        /// One-shot 100 ms timer: the tick stops it before showing the window, so each Start leads
        /// to exactly one Show.
        /// </summary>
        System.Windows.Threading.DispatcherTimer _DelayShowMainWindow = null;
		private IMaxxAudioOperation _audioOperation = null;
		/// <summary>
		/// Scales the window through the passed operation object, then hooks the root window's
		/// close and resolution events. The timer is built stopped, and only a resolution change
		/// starts it.
		/// </summary>
		public MaxxAudioWindows2(IMaxxAudioOperation audioOperation)
		{
			this.InitializeComponent();

			_audioOperation = audioOperation;
			_audioOperation.SetUIScale(this);

			// When the root window closes, this dialog closes too.
			StaticTools.RootWindow.Closed += this.RootWindow_Closed;
			this.SourceInitialized += MaxxAudioWindows2_SourceInitialized;
            StaticTools.RootWindow.ResolutionChangeEvent += RootWindow_ResolutionChangeEvent;
            // Once closed, the dialog lets go of the root window's events.
            this.Closed += (sender, e) =>
            {
                StaticTools.RootWindow.Closed -= RootWindow_Closed;
                StaticTools.RootWindow.ResolutionChangeEvent -= RootWindow_ResolutionChangeEvent;
            };

            _DelayShowMainWindow = new System.Windows.Threading.DispatcherTimer();
            _DelayShowMainWindow.Interval = new TimeSpan(0, 0, 0, 0, 100);
            _DelayShowMainWindow.Stop();
            _DelayShowMainWindow.Tick += DelayShowMainWindow_Tick;
        }

        /// <summary>
        /// The sender is the delay timer itself. Any exception from Show is swallowed, so a late
        /// tick does nothing harmful.
        /// </summary>
        public void DelayShowMainWindow_Tick(Object sender, EventArgs e)
        {
            System.Windows.Threading.DispatcherTimer timer = (System.Windows.Threading.DispatcherTimer)sender;
            timer.Stop();
            try
            {
                this.Show();
            }
            catch { }
        }


        /// <summary>
        /// Hides the window before rescaling so it is not seen half resized, then lets the timer
        /// show it again 100 ms later.
        /// </summary>
        private void RootWindow_ResolutionChangeEvent()
        {
            this.Hide();
			_audioOperation.SetUIScale(this);
            _DelayShowMainWindow.Start();
        }

        /// <summary>
        /// Chooses between two size sets. When the current resource URI names 3840_2160, the base
        /// sizes are multiplied by half of StaticTools' percent factors. Otherwise, pixel sizes are
        /// divided by the main window's device transform to get device-independent units. For
        /// example, at 150% scaling M11 is 1.5, so the width is 651 / 1.5 = 434, which renders as
        /// 651 physical pixels.
        /// </summary>
        private void SetUIScale()
        {
            bool bIsHighResolutionUri = ((App)App.Current).CurrentResourceUri.Contains("3840_2160");

            var dpi = PresentationSource.FromVisual(System.Windows.Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            if (bIsHighResolutionUri)
            {
                // For example, with PercentWidth 2.0, pw is 1.0 and the window is 1834 units wide;
                // with 1.0 it is 917.
                double pw = StaticTools.PercentWidth * 0.5;
                double ph = StaticTools.PercentHeight * 0.5;

                this.Width = 1834 * pw;
                this.Height = 1288 * ph;
                this.closeBtn.Width = 68 * pw;
                this.closeBtn.Height = 68 * ph;
                this.closeBtn.Margin = new System.Windows.Thickness(0, 45 * ph, 90 * pw, 0);
                // Each chained assignment gives all six mode buttons the same size.
                this.offBTN.Width = this.musicBTN.Width = this.movieBTN.Width = this.RecordingBTN.Width = this.gameBTN.Width = this.speechBTN.Width = 548 * pw;
                this.offBTN.Height = this.musicBTN.Height = this.movieBTN.Height = this.RecordingBTN.Height = this.gameBTN.Height = this.speechBTN.Height = 292 * ph;
                this.OffTextBlock.FontSize = this.MusicTextBlock.FontSize = this.MovieTextBlock.FontSize = this.RecordingTextBlock.FontSize = this.GamingTextBlock.FontSize = this.SpeechTextBlock.FontSize = 60 * pw;
                this.OffTextBlock.Margin = this.MusicTextBlock.Margin = this.MovieTextBlock.Margin = this.RecordingTextBlock.Margin = this.GamingTextBlock.Margin = this.SpeechTextBlock.Margin = new System.Windows.Thickness(240 * pw, -30 * ph, 30 * pw, 0);
                this.DoneBtn.Width = 180 * pw;
                this.DoneBtn.Height = 62 * ph;
                this.DoneTextBlock.FontSize = 48 * pw;

                this.DoneBtn.Margin = new System.Windows.Thickness(0, 0, 90 * pw, 0);
                // The language sizes come last, so the shared sizes above don't replace them.
                if (App.strCurLanguage.Contains("it-IT"))
                {
                    MusicTextBlock.FontSize = 54 * pw;
                    MovieTextBlock.FontSize = 54 * pw;
                    RecordingTextBlock.FontSize = 54 * pw;
                    GamingTextBlock.FontSize = 54 * pw;
                    SpeechTextBlock.FontSize = 54 * pw;
                }
                else if (App.strCurLanguage.Contains("pt-PT"))
                {
                    DoneTextBlock.FontSize = 78 * pw;
                }
            }
            else
            {
                this.Width = 651 / dpi.M11;
                this.Height = 454 / dpi.M22;
                this.closeBtn.Width = 30 / dpi.M11;
                this.closeBtn.Height = 30 / dpi.M22;
                this.closeBtn.Margin = new System.Windows.Thickness(0, 15 / dpi.M22, 30 / dpi.M11, 0);
                this.offBTN.Width = this.musicBTN.Width = this.movieBTN.Width = this.RecordingBTN.Width = this.gameBTN.Width = this.speechBTN.Width = 196 / dpi.M11;
                this.offBTN.Height = this.musicBTN.Height = this.movieBTN.Height = this.RecordingBTN.Height = this.gameBTN.Height = this.speechBTN.Height = 109 / dpi.M22;
                this.OffTextBlock.FontSize = this.MusicTextBlock.FontSize = this.MovieTextBlock.FontSize = this.RecordingTextBlock.FontSize = this.GamingTextBlock.FontSize = this.SpeechTextBlock.FontSize = 20 / dpi.M11;
                this.OffTextBlock.Margin = this.MusicTextBlock.Margin = this.MovieTextBlock.Margin = this.RecordingTextBlock.Margin = this.GamingTextBlock.Margin = this.SpeechTextBlock.Margin = new System.Windows.Thickness(80 / dpi.M11, -10 / dpi.M22, 10 / dpi.M11, 0);
                this.DoneBtn.Width = 110 / dpi.M11;
                this.DoneBtn.Height = 40 / dpi.M22;
                this.DoneTextBlock.FontSize = 20 / dpi.M11;

                this.DoneBtn.Margin = new System.Windows.Thickness(0, 0, 30 / dpi.M11, 0);
                // The language sizes come last, so the shared sizes above don't replace them.
                if (App.strCurLanguage.Contains("it-IT"))
                {
                    MusicTextBlock.FontSize = 18 / dpi.M11;
                    MovieTextBlock.FontSize = 18 / dpi.M11;
                    RecordingTextBlock.FontSize = 18 / dpi.M11;
                    GamingTextBlock.FontSize = 18 / dpi.M11;
                    SpeechTextBlock.FontSize = 18 / dpi.M11;
                }
                else if (App.strCurLanguage.Contains("pt-PT"))
                {
                    DoneTextBlock.FontSize = 26 / dpi.M11;
                }
            }
		
            
            // Centers the window on the primary screen, whose size SystemParameters gives in
            // device-independent units. For example, a screen width of 1280 and a Width of 434
            // give Left = 423. Top is clamped to 0 when the window is taller than the screen.
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            this.Left = (System.Windows.SystemParameters.PrimaryScreenWidth - this.Width) / 2;
            this.Top = (System.Windows.SystemParameters.PrimaryScreenHeight - this.Height) / 2;
            if (this.Top < 0)
                this.Top = 0;

            // Forces a layout pass so the new sizes take effect right away.
            this.UpdateLayout();
        }


        private void MaxxAudioWindows2_SourceInitialized(object sender, EventArgs e)
        {
            var helper = new WindowInteropHelper(this);
            IntPtr hwnd = helper.Handle;

            // Runs once the window handle exists, which the style change needs. The tool-window
            // style, added to the window's own, keeps the dialog off the taskbar and the Alt+Tab list.
            Win32Api.SetWindowLong(hwnd, Win32Api.GWL_EXSTYLE, Win32Api.GetWindowLong(hwnd, Win32Api.GWL_EXSTYLE) | WS_EX_TOOLWINDOW);

            // The buttons stay disabled until the read finishes, so no click can run while the
            // worker is still writing the state fields.
            DisableAllButton();
            _background = new System.ComponentModel.BackgroundWorker();
            _background.WorkerReportsProgress = true;
            _background.WorkerSupportsCancellation = true;
            _background.DoWork += new System.ComponentModel.DoWorkEventHandler(this.background_DoWork);
            _background.RunWorkerCompleted += background_RunWorkerCompleted;
            _background.RunWorkerAsync();
        }


        private void DisableAllButton()
        {
            this.offBTN.IsEnabled = false;
            this.musicBTN.IsEnabled = false;
            this.movieBTN.IsEnabled = false;
            this.RecordingBTN.IsEnabled = false;
            this.gameBTN.IsEnabled = false;
            this.speechBTN.IsEnabled = false;
        }
        private void EnableAllButton()
        {
            this.offBTN.IsEnabled = true;
            this.musicBTN.IsEnabled = true;
            this.movieBTN.IsEnabled = true;
            this.RecordingBTN.IsEnabled = true;
            this.gameBTN.IsEnabled = true;
            this.speechBTN.IsEnabled = true;
        }

        /// <summary>
        /// Makes up to two attempts, sleeping one second after each failed init. The first success
        /// copies the device values into both the current and first-read fields, closes the manager
        /// and returns. If both attempts fail, the fields keep their defaults: off, with type value
        /// 0.
        /// </summary>
        private void background_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            bool bAudioIsOn = false;
            int nSoundMode = 0;
            const int NEW_COUNT = 2;
            for (int i = 0; i < NEW_COUNT; ++i)
            {
                if (BriveriaMaxxAudioManager.InitMaxxAudioManager())
                {
                    // The values arrive through ref parameters; the locals start as off and 0, so
                    // those are what remain if the call leaves them untouched.
                    BriveriaMaxxAudioManager.GetMaxxAudioValue(ref bAudioIsOn, ref nSoundMode);

                    _currType = (EMaxxAudioType)nSoundMode;
                    _firstType = (EMaxxAudioType)nSoundMode;

                    _on = bAudioIsOn;
                    _firstOn = bAudioIsOn;

                    BriveriaMaxxAudioManager.DeInitMaxxAudioManager();
                    return;
                }
                else
                    System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Runs back on the UI thread. On an error or a cancellation it returns early and leaves
        /// every button disabled. Otherwise it enables the buttons and styles them from the values
        /// just read.
        /// </summary>
        private void background_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null || e.Cancelled)
                return;

            EnableAllButton();
            SetBackgroundImage(_on, (int)_currType);
        }

        /// <summary>
        /// Stopping the timer keeps a pending tick from showing the dialog after it has closed.
        /// </summary>
        private void RootWindow_Closed(Object sender, EventArgs e)
        {
            if (_background != null && _background.WorkerSupportsCancellation && _background.IsBusy)
                _background.CancelAsync();

            _DelayShowMainWindow.Stop();
            this.Close();
        }

       

		/// <summary>
		/// Holds the mutex so no mode click can run between the comparison below and the write.
		/// </summary>
		private void closeBtn_Click_1(object sender, RoutedEventArgs e)
		{
            mut.WaitOne();
            if (_background != null && _background.WorkerSupportsCancellation && _background.IsBusy)
                _background.CancelAsync();

			// Writes to the device only when something changed since the setting was read, so
			// closing after no clicks costs no device call. While the read still runs the buttons
			// are disabled, nothing was changed, and the fields may be half written.
			if ((_background == null || !_background.IsBusy) && (_firstOn != _on || _firstType != _currType))
			{
				BriveriaMaxxAudioManager.InitMaxxAudioManager();
				// If the dialog opened with audio on, the first-read mode is restored with audio
				// on. If it opened with audio off, audio is turned off again but keeps the last
				// chosen mode. Example: it opened off, the user picked music, then closed; the
				// device receives off with music.
				if (_firstOn)
				{
					BriveriaMaxxAudioManager.SetMaxxAudioValue(_firstOn, (int)_firstType);
				}
				else
				{
					BriveriaMaxxAudioManager.SetMaxxAudioValue(_firstOn, (int)_currType);
				}
				BriveriaMaxxAudioManager.DeInitMaxxAudioManager();
			}

			// Released before Close, so the mutex is not left held by this thread once the window
			// is gone.
			mut.ReleaseMutex();
			_DelayShowMainWindow.Stop();
            this.Close();
		}

		/// <summary>
		/// Keeps whatever the mode buttons have already written; nothing is sent to the device
		/// here.
		/// </summary>
		private void DoneBtn_Click_1(object sender, RoutedEventArgs e)
		{
            if (_background != null && _background.WorkerSupportsCancellation && _background.IsBusy)
                _background.CancelAsync();

            _DelayShowMainWindow.Stop();
			this.Close();
		}

		/// <summary>
		/// Turning off keeps the current mode and flips only the on flag. Example: on with gaming
		/// sends off with gaming. It writes only when audio is currently on. If init fails, the
		/// fields and button styles stay unchanged, so the display still matches the last known
		/// state.
		/// </summary>
		private void offBTN_Click_1(object sender, RoutedEventArgs e)
		{
			mut.WaitOne();
			bool bAudioIsOn = false;
			int nSoundMode = (int)_currType;

            if (_on != bAudioIsOn && BriveriaMaxxAudioManager.InitMaxxAudioManager())
            {
                BriveriaMaxxAudioManager.SetMaxxAudioValue(bAudioIsOn, nSoundMode);
                BriveriaMaxxAudioManager.DeInitMaxxAudioManager();

                _on = bAudioIsOn;
                _currType = (EMaxxAudioType)nSoundMode;
                SetBackgroundImage(bAudioIsOn, nSoundMode);
            }
			mut.ReleaseMutex();
		}

		/// <summary>
		/// Writes music with audio on when either the mode differs or audio is off. If init fails,
		/// nothing is updated, so the highlighted button still shows the last successful state.
		/// </summary>
		private void musicBTN_Click_1(object sender, RoutedEventArgs e)
		{
			mut.WaitOne();
			bool bAudioIsOn = true;
			int nSoundMode = (int)EMaxxAudioType.music;

			if (_currType != EMaxxAudioType.music || _on != bAudioIsOn)
			{
                if (BriveriaMaxxAudioManager.InitMaxxAudioManager())
                {
                    BriveriaMaxxAudioManager.SetMaxxAudioValue(bAudioIsOn, nSoundMode);
                    BriveriaMaxxAudioManager.DeInitMaxxAudioManager();

                    _on = bAudioIsOn;
                    _currType = (EMaxxAudioType)nSoundMode;

                    SetBackgroundImage(bAudioIsOn, nSoundMode);
                }
				
			}
            mut.ReleaseMutex();
		}

		/// <summary>
		/// Same sequence as the music handler, for the movie mode.
		/// </summary>
		private void movieBTN_Click_1(object sender, RoutedEventArgs e)
		{
			mut.WaitOne();
			bool bAudioIsOn = true;
			int nSoundMode = (int)EMaxxAudioType.movie;

			if (_currType != EMaxxAudioType.movie || _on != bAudioIsOn)
			{
				if (BriveriaMaxxAudioManager.InitMaxxAudioManager())
				{
					BriveriaMaxxAudioManager.SetMaxxAudioValue(bAudioIsOn, nSoundMode);
					BriveriaMaxxAudioManager.DeInitMaxxAudioManager();

					_on = bAudioIsOn;
					_currType = (EMaxxAudioType)nSoundMode;

					SetBackgroundImage(bAudioIsOn, nSoundMode);
				}

			}
			mut.ReleaseMutex();
		}

		/// <summary>
		/// Same sequence as the music handler, for the recoding mode.
		/// </summary>
		private void RecordingBTN_Click_1(object sender, RoutedEventArgs e)
		{
			mut.WaitOne();
			bool bAudioIsOn = true;
			int nSoundMode = (int)EMaxxAudioType.recoding;

			if (_currType != EMaxxAudioType.recoding || _on != bAudioIsOn)
			{
				if (BriveriaMaxxAudioManager.InitMaxxAudioManager())
				{
					BriveriaMaxxAudioManager.SetMaxxAudioValue(bAudioIsOn, nSoundMode);
					BriveriaMaxxAudioManager.DeInitMaxxAudioManager();

					_on = bAudioIsOn;
					_currType = (EMaxxAudioType)nSoundMode;
					SetBackgroundImage(bAudioIsOn, nSoundMode);
				}

			}
			mut.ReleaseMutex();
		}

		/// <summary>
		/// Same sequence as the music handler, for the gaming mode.
		/// </summary>
		private void gameBTN_Click_1(object sender, RoutedEventArgs e)
		{
			mut.WaitOne();
			bool bAudioIsOn = true;
			int nSoundMode = (int)EMaxxAudioType.gaming;

			if (_currType != EMaxxAudioType.gaming || _on != bAudioIsOn)
			{
				if (BriveriaMaxxAudioManager.InitMaxxAudioManager())
				{
					BriveriaMaxxAudioManager.SetMaxxAudioValue(bAudioIsOn, nSoundMode);
					BriveriaMaxxAudioManager.DeInitMaxxAudioManager();

					_on = bAudioIsOn;
					_currType = (EMaxxAudioType)nSoundMode;
					SetBackgroundImage(bAudioIsOn, nSoundMode);
				}

			}
			mut.ReleaseMutex();
		}

		/// <summary>
		/// Same sequence as the music handler, for the speech mode.
		/// </summary>
		private void speechBTN_Click_1(object sender, RoutedEventArgs e)
		{
			mut.WaitOne();
			bool bAudioIsOn = true;
			int nSoundMode = (int)EMaxxAudioType.speech;

			if (_currType != EMaxxAudioType.speech || _on != bAudioIsOn)
			{
				if (BriveriaMaxxAudioManager.InitMaxxAudioManager())
				{
					BriveriaMaxxAudioManager.SetMaxxAudioValue(bAudioIsOn, nSoundMode);
					BriveriaMaxxAudioManager.DeInitMaxxAudioManager();

					_on = bAudioIsOn;

					_currType = (EMaxxAudioType)nSoundMode;
					SetBackgroundImage(bAudioIsOn, nSoundMode);
				}
				
			}
			mut.ReleaseMutex();
		}

	   /// <summary>
	   /// Gives exactly one button its highlighted "HL" style and all the others their plain style.
	   /// When audio is off, the off button is highlighted whatever the mode is.
	   /// SetResourceReference looks the style up by key as a dynamic resource, so a resource
	   /// dictionary swapped in later is picked up. If audio is on and the mode matches no case,
	   /// the styles stay as they were.
	   /// </summary>
	   public void SetBackgroundImage(bool bAudioIsOn, int nSoundMode)
		{
			// Clears the mode text every time the styles are refreshed.
			this.maxxMode.Text = String.Empty;

			if (bAudioIsOn == false)
			{
				this.offBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnOffHLStyle");
				this.musicBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnMusicStyle");
				this.movieBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnMovieStyle");
				this.RecordingBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnRecordingStyle");
				this.gameBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnGamingStyle");
				this.speechBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnSpeechStyle");
			}
			else
			{
				switch ((EMaxxAudioType)nSoundMode)
				{
					case EMaxxAudioType.music:
						this.offBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnOffStyle");
						this.musicBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnMusicHLStyle");
						this.movieBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnMovieStyle");
						this.RecordingBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnRecordingStyle");
						this.gameBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnGamingStyle");
						this.speechBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnSpeechStyle");
						break;
					case EMaxxAudioType.movie:
						this.offBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnOffStyle");
						this.musicBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnMusicStyle");
						this.movieBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnMovieHLStyle");
						this.RecordingBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnRecordingStyle");
						this.gameBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnGamingStyle");
						this.speechBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnSpeechStyle");
						break;
					case EMaxxAudioType.recoding:
						this.offBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnOffStyle");
						this.musicBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnMusicStyle");
						this.movieBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnMovieStyle");
						this.RecordingBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnRecordingHLStyle");
						this.gameBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnGamingStyle");
						this.speechBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnSpeechStyle");
						break;
					case EMaxxAudioType.gaming:
						this.offBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnOffStyle");
						this.musicBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnMusicStyle");
						this.movieBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnMovieStyle");
						this.RecordingBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnRecordingStyle");
						this.gameBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnGamingHLStyle");
						this.speechBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnSpeechStyle");
						break;
					case EMaxxAudioType.speech:
						this.offBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnOffStyle");
						this.musicBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnMusicStyle");
						this.movieBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnMovieStyle");
						this.RecordingBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnRecordingStyle");
						this.gameBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnGamingStyle");
						this.speechBTN.SetResourceReference(Button.StyleProperty, "MaxxBtnSpeechHLStyle");
						break;
				}
			}
		}

		/// <summary>
		/// Escape closes the dialog the same way Done does, keeping the current setting without
		/// writing anything back.
		/// </summary>
		private void Window_KeyUp_1(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
				this.Close();
		}
    }
}

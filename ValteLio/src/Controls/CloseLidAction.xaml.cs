/*
 * Lets the user switch lid-close behaviour between Privacy Mode and Seamless Mode, shown by a
 * CloseLidStatusControl switch and three images. Each time the root window becomes visible, the
 * state is read from the PrivacyMode registry value. A button click or the switch's
 * SeamlessChangeEvent first updates the images and title, then writes the value back and starts
 * RunPowerDoNothng. Mouse move, button-up and leave events on this control are forwarded to the
 * switch.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace ValteLio.Controls
{
	/// <summary>
	/// CloseLidAction.xaml 的互動邏輯
	/// </summary>
	public partial class CloseLidAction : UserControl
	{
	    /// <summary>
	    /// Key name under Control Panel NameSpace that holds PrivacyMode. Reading and writing both
	    /// use it.
	    /// </summary>
	    private static string _myGuid = "{5C3F5365-E512-4209-BE1A-EB5A8B607AC5}";

	    private double _leftMarginLeft;
	    private double _rightMarginLeft;
	    private RunPowerDoNothng _runPowerDoNothngManager;

		public CloseLidAction ()
		{
			this.InitializeComponent();
            
		    // Both reference edges sit 120 units from the left at design scale. With PercentWidth
		    // 1.5, for example, each becomes 180.
		    _leftMarginLeft = 120 * StaticTools.PercentWidth;
		    _rightMarginLeft = 120 * StaticTools.PercentWidth;

            switchModeImage.Width = 27 * StaticTools.PercentWidth;
            switchModeImage.Height = 30 * StaticTools.PercentHeight;

            seamlessModeImage.Width = 27 * StaticTools.PercentWidth;
            seamlessModeImage.Height = 30 * StaticTools.PercentHeight;

            TitleTBK.FontSize = 24 * StaticTools.PercentWidth;

            _runPowerDoNothngManager = new RunPowerDoNothng();

            var gapOn4X3 = 20 * StaticTools.PercentWidth;
            // The switch image ends a gap before the left edge, and the seamless image starts the
            // same gap after the switch's right edge. With PercentWidth 1, the left margin is 120
            // - 27 - 20 = 73.
            switchModeImage.Margin = new Thickness(_leftMarginLeft - switchModeImage.Width - gapOn4X3, 0, 0, 0);
            seamlessModeImage.Margin = new Thickness( _rightMarginLeft + CloselidStatusCTRL.Width + gapOn4X3, 0, 0, 0);

            // Because of this subscription, the state is reloaded from the registry every time the
            // window is shown, not only at construction.
            StaticTools.RootWindow.IsVisibleChanged +=new DependencyPropertyChangedEventHandler(RootWindow_IsVisibleChanged);

            CloselidStatusCTRL.SeamlessChangeEvent += new CloseLidStatusControl.SeamlessChangeHandler(CloselidStatusCTRL_SeamlessChangeEvent);

            this.MouseLeftButtonUp +=new MouseButtonEventHandler(CloseLidAction_MouseLeftButtonUp);


		}
        private void CloseLidAction_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            CloselidStatusCTRL.ParentLostMouse();
        }
        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            CloselidStatusCTRL.ParentOnMouseMove(e);
        }
        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            CloselidStatusCTRL.ParentLostMouse();
        }

	    private void CloselidStatusCTRL_SeamlessChangeEvent()
	    {
            ShowCurrentType();
	        SetRegistry();
	    }

	    private void RootWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
	    {
	        if (StaticTools.RootWindow.IsVisible)
	        {
	        
	            // If an exception is thrown here, it is swallowed and the display keeps its
	            // earlier images and title.
	            try
	            {
	                CloselidStatusCTRL.SeamlessOn = !CloselidTwoChoiceMode();
	                ShowCurrentType();
	            }
	            catch (Exception)
	            {
	            }
	        }
	    }

        /// <summary>
        /// Returns true only when PrivacyMode reads 1. Any other number, or a failed read, gives
        /// false, which shows Seamless Mode.
        /// </summary>
        private bool CloselidTwoChoiceMode()
        {
            var result = false;
            var registryPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\MICROSOFT\WINDOWS\CURRENTVERSION\Explorer\CONTROLPANEL\NameSpace\" + _myGuid;

            try
            {
                // Registry.GetValue returns null when the key is absent, so the cast throws and
                // the catch below yields false. The default 0 applies when the key exists but has
                // no value.
                var number = (int)Microsoft.Win32.Registry.GetValue(registryPath, "PrivacyMode", 0);

                result = number == 1;
            }
            catch (Exception)
            {
            }

            return result;
        }
        private void switchTransparentBTN_Click(object sender, RoutedEventArgs e)
        {
            // Flips the switch, then does the same display update and registry write as the
            // switch's own change event.
            CloselidStatusCTRL.SeamlessOn = !CloselidStatusCTRL.SeamlessOn;
            ShowCurrentType();
            SetRegistry();
            

        }

	    private void SetRegistry()
	    {
            var registryPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\MICROSOFT\WINDOWS\CURRENTVERSION\Explorer\CONTROLPANEL\NameSpace\" + _myGuid;

            // Seamless is stored as 0 and privacy as 1, which matches how CloselidTwoChoiceMode
            // reads it. Every write is followed by starting RunPowerDoNothng.
            var number = CloselidStatusCTRL.SeamlessOn ? 0 : 1;

            Microsoft.Win32.Registry.SetValue(registryPath, "PrivacyMode", number);

            _runPowerDoNothngManager.StartToRun();
	    }

	    /// <summary>
	    /// Privacy Mode shows the privacy icon with the left switch image on and the right one off.
	    /// Seamless Mode reverses both switch images. Images come from pack URIs in the
	    /// application's Images folder.
	    /// </summary>
	    private void ShowCurrentType()
	    {
	        if (!CloselidStatusCTRL.SeamlessOn)
	        {
	            CurrentModeImage.Source = new BitmapImage(new Uri(@"pack://application:,,,../Images/icon_privacymode.png"));
	            switchModeImage.Source = new BitmapImage(new Uri(@"pack://application:,,,../Images/icon_seamless_switch1_on.png"));
                seamlessModeImage.Source = new BitmapImage(new Uri(@"pack://application:,,,../Images/icon_seamless_switch2_off.png"));
		        TitleTBK.Text = "Privacy Mode";

	        }
	        else
	        {
	            CurrentModeImage.Source = new BitmapImage(new Uri(@"pack://application:,,,../Images/icon_seamless.png"));
	            switchModeImage.Source = new BitmapImage(new Uri(@"pack://application:,,,../Images/icon_seamless_switch1_off.png"));
	            seamlessModeImage.Source = new BitmapImage(new Uri(@"pack://application:,,,../Images/icon_seamless_switch2_on.png"));
	            TitleTBK.Text = "Seamless Mode";
	        }
	    }

	    
	}
}

/*
 * Code-behind for a second launch panel whose label margins are scaled to the screen as in the
 * other panel. Camera and Mail are started by typing their names into the Start screen search. The
 * all-apps button shows the desktop and then opens search. Each of these three actions closes the
 * root window afterwards. The Skype button only shows a message.
 */
using System.Windows;
using System.Windows.Controls;

namespace ValteLio.Controls
{
	/// <summary>
	/// AllApps.xaml 的互動邏輯
	/// </summary>
	public partial class AllApps : UserControl
	{
		public AllApps ()
		{
			this.InitializeComponent();

		    applyLayout();

		}
	    /// <summary>
	    /// The current margins are multiplied by the screen factors, with top and right set to
	    /// zero. Calling this again would scale them a second time.
	    /// </summary>
	    private void applyLayout()
	    {
	        screenShareTBK.Margin =
	            new Thickness(screenShareTBK.Margin.Left * StaticTools.PercentWidth,
	                0, 0, screenShareTBK.Margin.Bottom * StaticTools.PercentHeight);

            CameraTBK.Margin =
                new Thickness(CameraTBK.Margin.Left * StaticTools.PercentWidth,
                    0, 0, CameraTBK.Margin.Bottom * StaticTools.PercentHeight);

            MailTBK.Margin =
                new Thickness(MailTBK.Margin.Left * StaticTools.PercentWidth,
                    0, 0, MailTBK.Margin.Bottom * StaticTools.PercentHeight);


            VoiceControlTBK.Margin =
                new Thickness(VoiceControlTBK.Margin.Left * StaticTools.PercentWidth,
                    0, 0, VoiceControlTBK.Margin.Bottom * StaticTools.PercentHeight);

            AllAppsTBK.Margin =
                new Thickness(AllAppsTBK.Margin.Left * StaticTools.PercentWidth,
                    0, 0, AllAppsTBK.Margin.Bottom * StaticTools.PercentHeight);

        }

        private void RunCameraMetroApp()
        {
            StaticTools.SimulateKeyboard = true;
            System.Windows.Forms.SendKeys.SendWait("^{ESC}");
            // In SendKeys syntax, each letter inside braces is sent as that literal key, so the
            // whole string is typed as the search text.
            System.Windows.Forms.SendKeys.SendWait("BRIVERIA Notebook {C}{a}{m}{e}{r}{a}");
            System.Windows.Forms.SendKeys.SendWait("{ENTER}");
            StaticTools.SimulateKeyboard = false;
        }

        private void SSDALaunchBTN_Click_1(object sender, RoutedEventArgs e)
        {

        }

        private void CameraLaunchBTN_Click_1(object sender, RoutedEventArgs e)
        {
            RunCameraMetroApp();
            StaticTools.RootWindow.SetClose();
        }

        private void skypeLaunchBTN_Click_1(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("Coming soon...");
        }

        private void MailLaunchBTN_Click_1(object sender, RoutedEventArgs e)
        {
            RunMailMetroApp();
            StaticTools.RootWindow.SetClose();
        }

        private void RunMailMetroApp()
        {
            StaticTools.SimulateKeyboard = true;
            System.Windows.Forms.SendKeys.SendWait("^{ESC}");
            System.Windows.Forms.SendKeys.SendWait("Mail");
            System.Windows.Forms.SendKeys.SendWait("{ENTER}");
            StaticTools.SimulateKeyboard = false;
        }

        /// <summary>
        /// Win+D shows the desktop first, and the 200 ms sleep gives it time to take effect before
        /// Win+Q opens search. SimulateKeyboard is true only around these two key combinations, and
        /// the root window is closed last.
        /// </summary>
        private void AllAppsLaunchBTN_Click_1(object sender, RoutedEventArgs e)
        {
            StaticTools.SimulateKeyboard = true;
            //Show desktop
            GSensorKeyboardEventHelper.do_window_plus_d();
            System.Threading.Thread.Sleep(200);
            GSensorKeyboardEventHelper.do_window_plus_q();
            StaticTools.SimulateKeyboard = false;
            StaticTools.RootWindow.SetClose();
        }
	}
}

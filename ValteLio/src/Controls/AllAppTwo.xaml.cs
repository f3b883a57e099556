/*
 * Code-behind for a panel of launch buttons. It scales each label's margins to the screen and
 * opens web sites through StaticTools.RunProcessWithShow. It starts Skype by typing into the Start
 * screen and then closes the root window.
 */
using System.Windows;
using System.Windows.Controls;

namespace ValteLio.Controls
{
	/// <summary>
	/// AllAppTwo.xaml 的互動邏輯
	/// </summary>
	public partial class AllAppTwo : UserControl
	{
		public AllAppTwo ()
		{
			this.InitializeComponent();

		    applyLayout();

		}
	    /// <summary>
	    /// Each label's left and bottom margins are multiplied by the StaticTools screen factors,
	    /// and its top and right margins are set to zero. For example, a left margin of 100 with
	    /// PercentWidth 1.5 becomes 150. The current margins are scaled again on every call, so
	    /// this runs once, after InitializeComponent.
	    /// </summary>
	    private void applyLayout()
	    {
	        facebookTBK.Margin =
	            new Thickness(facebookTBK.Margin.Left * StaticTools.PercentWidth,
	                0, 0, facebookTBK.Margin.Bottom * StaticTools.PercentHeight);
            
            GoogleMapTBK.Margin =
	            new Thickness(GoogleMapTBK.Margin.Left * StaticTools.PercentWidth,
	                0, 0, GoogleMapTBK.Margin.Bottom * StaticTools.PercentHeight);

            SkypeTBK.Margin =
                new Thickness(SkypeTBK.Margin.Left * StaticTools.PercentWidth,
                    0, 0, SkypeTBK.Margin.Bottom * StaticTools.PercentHeight);


            searchTBK.Margin =
                new Thickness(searchTBK.Margin.Left * StaticTools.PercentWidth,
                    0, 0, searchTBK.Margin.Bottom * StaticTools.PercentHeight);

            youtubeTBK.Margin =
                new Thickness(youtubeTBK.Margin.Left * StaticTools.PercentWidth,
                    0, 0, youtubeTBK.Margin.Bottom * StaticTools.PercentHeight);

        }

	    private void FacebookLaunchBTN_Click(object sender, RoutedEventArgs e)
	    {
            StaticTools.RunProcessWithShow("http://www.facebook.com", true);
        }

	    private void GoogleMapLaunchBTN_Click(object sender, RoutedEventArgs e)
	    {
            StaticTools.RunProcessWithShow("http://maps.google.com", true);
	    }

        private void SkypeLaunchBTN_Click(object sender, RoutedEventArgs e)
        {
            RunSkypeMetroApp();
            // The root window closes only after SendWait has returned for all the keystrokes.
            StaticTools.RootWindow.SetClose();
        }

        /// <summary>
        /// Ctrl+Esc opens the Start screen, the app name is typed as a search, and Enter launches
        /// the top match. StaticTools.SimulateKeyboard stays true only while the keys are sent.
        /// </summary>
        private void RunSkypeMetroApp()
        {
            StaticTools.SimulateKeyboard = true;
            System.Windows.Forms.SendKeys.SendWait("^{ESC}");
            System.Windows.Forms.SendKeys.SendWait("Skype");
            System.Windows.Forms.SendKeys.SendWait("{ENTER}");
            StaticTools.SimulateKeyboard = false;
        }

        private void GoogleSearchLaunchBTN_Click(object sender, RoutedEventArgs e)
        {
            StaticTools.RunProcessWithShow("http://www.google.com", true);
        }

	    private void YoutubeLaunchBTN_Click(object sender, RoutedEventArgs e)
	    {
            StaticTools.RunProcessWithShow("http://www.youtube.com", true);
        }
	}
}

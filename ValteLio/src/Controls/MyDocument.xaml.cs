/*
 * Opens the Libraries shell folder in Explorer on a tap or left click, then closes the root
 * window. The mouse handler skips releases promoted from touch, since TouchUp has already called
 * Run for them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValteLio.Controls
{
    /// <summary>
    /// MyDocument.xaml 的互動邏輯
    /// </summary>
    public partial class MyDocument : UserControl
    {
        public MyDocument()
        {
            InitializeComponent();
            TouchUp += MyDocument_TouchUp;
            MouseLeftButtonUp += MyDocument_MouseLeftButtonUp;
        }

        private void MyDocument_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A finger also raises this event, promoted from TouchUp, which has run already.
            if (e.StylusDevice == null || e.StylusDevice.TabletDevice.Type != TabletDeviceType.Touch)
                Run();
        }

        private void MyDocument_TouchUp(object sender, TouchEventArgs e)
        {
            Run();
        }

        /// <summary>
        /// Both input paths share this method, and it has no guard against a second call; that is
        /// why the mouse handler filters out touch.
        /// </summary>
        void Run()
        {
            StaticTools.RunProcess("explorer.exe", @"shell:Libraries");
            StaticTools.RootWindow.SetClose();
        }
    }
}

/*
 * Opens the Computer folder in Explorer when the tile is tapped or clicked, then closes the root
 * window. Touch and left mouse release both call Run, and the mouse handler ignores releases
 * promoted from a finger, so one tap runs it once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValteLio.Controls
{
    /// <summary>
    /// MyComputer.xaml 的互動邏輯
    /// </summary>
    public partial class MyComputer : UserControl
    {
        public MyComputer()
        {
            InitializeComponent();
            // The left and bottom margins scale the same 42.85 base by the width and height
            // factors separately.
            ItemTitle.Margin = new Thickness(42.85 * StaticTools.PercentWidth, 0, 0, 42.85 * StaticTools.PercentHeight);

            TouchUp += MyComputer_TouchUp;
            MouseLeftButtonUp += MyComputer_MouseLeftButtonUp;
        }

        private void MyComputer_TouchUp(object sender, TouchEventArgs e)
        {
            Run();
        }

        private void MyComputer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A finger also raises this event, promoted from TouchUp, which has run already.
            if (e.StylusDevice == null || e.StylusDevice.TabletDevice.Type != TabletDeviceType.Touch)
                Run();
        }

        void Run()
        {
            StaticTools.RunProcess("explorer.exe", @"shell:MyComputerFolder");
            StaticTools.RootWindow.SetClose();
        }

    }
}

/*
 * Acts as a tile that opens the cloud services dialog modally when the left button is pressed and
 * then released on it. The open dialog is kept in a field so that the root window's close event
 * can close it, and the field is cleared when the dialog closes. A resolution change reported by
 * the root window rescales the title margin.
 */
using System;
using System.Windows.Controls;

namespace ValteLio.Controls
{
    /// <summary>
    /// Interaction logic for BRIVERIAClound_TX300CA.xaml
    /// </summary>
    public partial class BRIVERIAClound_TX300CA : System.Windows.Controls.UserControl
    {
        #region Parameters
        private BRIVERIACloudContent_TX300CA _BRIVERIACloudContent_TX300CA = null;
        /// <summary>
        /// Set on button down and checked on button up, so a release with no press before it on
        /// this tile opens nothing.
        /// </summary>
        private object _mouseDownObject = null;
        #endregion

        #region Window Initialize
        public BRIVERIAClound_TX300CA()
        {
            InitializeComponent();
            this.SetUIScale();
            this.MouseLeftButtonDown += BRIVERIAClound_MouseLeftButtonDown;
            this.MouseLeftButtonUp += BRIVERIAClound_TX300CA_MouseLeftButtonUp;
            StaticTools.RootWindow.RootWindowsCloseEvent += new MainWindow.RootWindowsCloseHandler(this.RootWindow_RootWindowsCloseEvent);
            StaticTools.RootWindow.ResolutionChangeEvent += new MainWindow.ResolutionChangeHandler(this.RootWindow_ResolutionChangeEvent);
        }

        private void SetUIScale()
        {
            // Left and bottom margins scale separately, e.g. 42.85 * 0.5 = 21.425 when
            // PercentWidth is 0.5.
            ItemTitle.Margin = new System.Windows.Thickness(42.85 * StaticTools.PercentWidth, 0, 0, 42.85 * StaticTools.PercentHeight);
        }
        private void RootWindow_ResolutionChangeEvent()
        {
            this.SetUIScale();
        }

        private void RootWindow_RootWindowsCloseEvent()
        {
            // Null when no dialog is open, because the Closed handler clears the field.
            if (_BRIVERIACloudContent_TX300CA != null)
            {
                _BRIVERIACloudContent_TX300CA.Close();
            }
        }
        private void BRIVERIAClound_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _mouseDownObject = sender;
        }

        private void BRIVERIAClound_TX300CA_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (_mouseDownObject == sender)
            {
                _BRIVERIACloudContent_TX300CA = new BRIVERIACloudContent_TX300CA();
                _BRIVERIACloudContent_TX300CA.Closed += _BRIVERIACloudContent_TX300CA_Closed;
                _BRIVERIACloudContent_TX300CA.Owner = StaticTools.RootWindow;
                _BRIVERIACloudContent_TX300CA.ShowInTaskbar = false;
                // ShowDialog blocks until the dialog closes, so _mouseDownObject is reset only
                // after that.
                _BRIVERIACloudContent_TX300CA.ShowDialog();
                _mouseDownObject = null;
            }
        }

        private void _BRIVERIACloudContent_TX300CA_Closed(object sender, EventArgs e)
        {
            _BRIVERIACloudContent_TX300CA = null;
        }
        #endregion
    }
}

/*
 * Shows one face of an app tile by loading the image at filePath into backgroundImage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;


namespace ValteLio.Controls
{
    /// <summary>
    /// Interaction logic for FrontSideControl.xaml
    /// </summary>
    public partial class FrontSideControl : UserControl
    {
        public FrontSideControl()
        {
            InitializeComponent();
        }

        public void SetContentValue(string name, string filePath)
        {
            // The single-argument Uri constructor rejects relative strings, so filePath must be
            // absolute.
            backgroundImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(filePath));
        }
    }
}

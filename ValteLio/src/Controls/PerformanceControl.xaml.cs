/*
 * Hosts its XAML layout only; the code does nothing beyond loading it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ValteLio.Controls
{
    public partial class PerformanceControl : UserControl
    {
        public PerformanceControl()
        {
            InitializeComponent();
        }
    }
}

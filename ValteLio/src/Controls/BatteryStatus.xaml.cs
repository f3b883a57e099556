/*
 * Code-behind for a battery status control. It only loads its XAML layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Management;
using System.ServiceProcess;

namespace ValteLio.Controls
{
    /// <summary>
    /// BatteryStatus.xaml 的互動邏輯
    /// </summary>
    public partial class BatteryStatus : UserControl
    {
        public BatteryStatus()
        {
            this.InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace ValteLio.Controls
{
    /// <summary>
    /// The first row of the root window, holding the display modes.
    /// </summary>
    public partial class FirstRowControl : UserControl
    {
        public FirstRowControl()
        {
            InitializeComponent();
            taichi4Forms.ParentControl = this;
        }
    }
}

using System.Windows.Controls;
using System.Windows;

namespace ValteLio.Controls
{
	/// <summary>
	/// Interaction logic for Taichi4Forms.xaml
	/// </summary>
	public partial class Taichi4Forms : UserControl
	{
		FirstRowControl _parentControl;
		public Taichi4Forms()
		{
			// Builds the named XAML elements, which are null until this call.
			this.InitializeComponent();
		}
		public FirstRowControl ParentControl
		{
			set { _parentControl = value; }
		}
		/// <summary>
		/// All four mode buttons share this one handler.
		/// </summary>
		private void Button_Click_1(object sender, RoutedEventArgs e)
		{
		}
	}
}

using System.Windows.Controls;
using System.Windows;
using DisplaySwitch;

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
		/// All four mode buttons share this one handler; each sets its display state.
		/// </summary>
		private void Button_Click_1(object sender, RoutedEventArgs e)
		{
			int result;
			if (sender == notebookBtn)
				DisplayConfigHelper.SetDisplayState(DisplayState.PC_SCREEN_ONLY, out result);
			else if (sender == tabletBtn)
				DisplayConfigHelper.SetDisplayState(DisplayState.SECOND_SCREEN_ONLY, out result);
			else if (sender == mirrorBtn)
				DisplayConfigHelper.SetDisplayState(DisplayState.DUPLICATE, out result);
			else if (sender == extendedBtn)
				DisplayConfigHelper.SetDisplayState(DisplayState.EXTEND, out result);
		}
	}
}

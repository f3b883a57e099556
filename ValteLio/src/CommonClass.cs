/*
 * Declares an enum of five named values numbered 0 to 4, a holder for four position doubles plus a
 * column grid, and ParentGrid, an empty subclass of the WPF Grid.
 */
using System.Windows.Controls;
using System.Windows;

namespace ValteLio
{
    public enum EMaxxAudioType
    {
        movie = 0,
        music = 1,
        gaming = 2,
        speech = 3,
        recoding = 4,
    }
    public class PositionOfColumn
    {     
        // Position
        public double top = 0.0;
        public double left = 0.0;
        public double right = 0.0;
        public double bottom = 0.0;
        /// <summary>
        /// Each PositionOfColumn creates its own ParentGrid, so this field is not null unless it is
        /// reassigned.
        /// </summary>
        public ValteLio.Controls.ParentGrid column = new ValteLio.Controls.ParentGrid();
    }

}

namespace ValteLio.Controls
{
    /// <summary>
    /// One column of tiles in the root window.
    /// </summary>
    public class ParentGrid : Grid
    {
    }
}

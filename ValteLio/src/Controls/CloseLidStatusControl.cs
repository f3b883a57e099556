namespace ValteLio.Controls
{
    /// <summary>
    /// The close-lid switch: on is seamless mode, off is privacy mode.
    /// </summary>
    public class CloseLidStatusControl : BaseStatusControl
    {
        public delegate void SeamlessChangeHandler();
        public event SeamlessChangeHandler SeamlessChangeEvent;

        public CloseLidStatusControl()
        {
            // CloseLidAction places its images from this width.
            Width = 60 * StaticTools.PercentWidth;
            Height = 30 * StaticTools.PercentHeight;
        }

        public bool SeamlessOn
        {
            get { return SwitchOn; }
            set { SwitchOn = value; }
        }

        protected override void OnSwitchChanged()
        {
            if (SeamlessChangeEvent != null)
                SeamlessChangeEvent();
        }
    }
}

namespace ValteLio.Controls
{
    /// <summary>
    /// The Power4Gear switch: on is battery saving, off is high performance.
    /// </summary>
    public class Power4GearStatusControl : BaseStatusControl
    {
        public delegate void Power4GearChangeHandler();
        public event Power4GearChangeHandler Power4GearChangeEvent;

        public bool Power4GearON
        {
            get { return SwitchOn; }
            set { SwitchOn = value; }
        }

        protected override void OnSwitchChanged()
        {
            if (Power4GearChangeEvent != null)
                Power4GearChangeEvent();
        }
    }
}

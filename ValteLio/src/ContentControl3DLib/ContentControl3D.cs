using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ContentControl3DLib
{
    /// <summary>
    /// A tile with a front (Content) and a back (BackContent). A left click turns it: it shrinks
    /// to its edge, swaps front and back, and grows again over AnimationLength milliseconds, then
    /// raises RotationFinishEvent.
    /// </summary>
    public class ContentControl3D : ContentControl
    {
        public delegate void RotationFinishHandler();
        public event RotationFinishHandler RotationFinishEvent;

        private ScaleTransform _turn = new ScaleTransform(1.0, 1.0);
        private bool _isTurning = false;

        public object BackContent { get; set; }

        public int AnimationLength { get; set; }

        public ContentControl3D()
        {
            RenderTransformOrigin = new Point(0.5, 0.5);
            RenderTransform = _turn;
        }

        /// <summary>
        /// The preview event, since the front's own button handles the click.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            if (!_isTurning)
            {
                _isTurning = true;
                Turn(1.0, 0.0, SwapSides);
            }
        }

        private void SwapSides()
        {
            object front = Content;
            Content = BackContent;
            BackContent = front;
            Turn(0.0, 1.0, FinishTurn);
        }

        private void FinishTurn()
        {
            _isTurning = false;
            if (RotationFinishEvent != null)
            {
                RotationFinishEvent();
            }
        }

        private void Turn(double from, double to, Action completed)
        {
            DoubleAnimation animation = new DoubleAnimation(from, to, TimeSpan.FromMilliseconds(AnimationLength / 2.0));
            animation.Completed += (sender, e) => completed();
            _turn.BeginAnimation(ScaleTransform.ScaleXProperty, animation);
        }
    }

    public class SettingControl3D : ContentControl3D
    {
    }
}

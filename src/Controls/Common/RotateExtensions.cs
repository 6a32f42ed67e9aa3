using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace VirgoUI.Controls.Common
{
    /// <summary>
    /// Turns an element about a centre through its RotateTransform.
    /// </summary>
    public static class RotateExtensions
    {
        /// <summary>
        /// Turns the element to the angle (absolute, else by the angle) over ms milliseconds, at
        /// once for 0, then calls onComplete.
        /// </summary>
        public static void Rotate(this FrameworkElement element, int angle, bool absolute, int ms, double cx = 0, double cy = 0, Action onComplete = null)
        {
            var transform = RotateTransformOf(element, cx, cy);
            var target = absolute ? angle : transform.Angle + angle;
            if (ms <= 0)
            {
                transform.BeginAnimation(RotateTransform.AngleProperty, null);
                transform.Angle = target;
                onComplete?.Invoke();
                return;
            }
            var animation = new DoubleAnimation(transform.Angle, target, TimeSpan.FromMilliseconds(ms));
            animation.Completed += (s, e) => onComplete?.Invoke();
            transform.BeginAnimation(RotateTransform.AngleProperty, animation);
        }

        /// <summary>
        /// Adds the turn to the storyboard; false when the element already stands at the angle.
        /// </summary>
        public static bool Rotate(this FrameworkElement element, Storyboard storyboard, int angle, bool absolute, int ms, double cx = 0, double cy = 0)
        {
            var transform = RotateTransformOf(element, cx, cy);
            var target = absolute ? angle : transform.Angle + angle;
            if (transform.Angle == target)
                return false;
            var animation = new DoubleAnimation(transform.Angle, target, TimeSpan.FromMilliseconds(ms));
            Storyboard.SetTarget(animation, element);
            Storyboard.SetTargetProperty(animation, new PropertyPath("RenderTransform.(RotateTransform.Angle)"));
            storyboard.Children.Add(animation);
            return true;
        }

        /// <summary>
        /// Stops the element's turn where it stands.
        /// </summary>
        public static void Stop(this FrameworkElement element)
        {
            if (!(element.RenderTransform is RotateTransform transform)) return;
            var angle = transform.Angle;
            transform.BeginAnimation(RotateTransform.AngleProperty, null);
            transform.Angle = angle;
        }

        private static RotateTransform RotateTransformOf(FrameworkElement element, double cx, double cy)
        {
            if (!(element.RenderTransform is RotateTransform transform))
                element.RenderTransform = transform = new RotateTransform();
            if (cx != 0 || cy != 0)
            {
                transform.CenterX = cx;
                transform.CenterY = cy;
            }
            return transform;
        }
    }

    /// <summary>
    /// Runs an action with the command parameter.
    /// </summary>
    public class RelayCommand : OpenSEMI.ClientBase.Command.BaseCommand<object>
    {
        public RelayCommand(Action<object> execute) : base(execute)
        {
        }
    }
}

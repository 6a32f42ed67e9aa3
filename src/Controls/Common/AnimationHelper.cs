/*
 * Static helpers that slide elements by animating the X or Y of a TranslateTransform over the
 * given number of milliseconds, then run an optional callback when the animation completes.
 * BeginAnimation is called with its default handoff, so each call replaces any animation already
 * running on that axis.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace VirgoUI.Controls.Common
{
    public class AnimationHelper
    {
        public static void TranslateX(TranslateTransform translation, int targetX, int ms,Action actionComplete=null)
        {
            var duration = TimeSpan.FromMilliseconds(ms);
            // Starting from the transform's current X lets a new slide continue from wherever the
            // element now is.
            var curPos = translation.X;
            var ani = new DoubleAnimation(curPos, targetX, duration);
            ani.Completed += (s, e) => actionComplete?.Invoke();
            translation.BeginAnimation(TranslateTransform.XProperty, ani);
        }
        public static void TranslateX(UIElement uIElement, int startX, int targetX, int ms,Action actionComplete=null)
        {
            // A new transform replaces the element's existing RenderTransform, so any earlier
            // translation is dropped and the slide starts at startX.
            var translation = new TranslateTransform();
            uIElement.RenderTransform = translation;
            var duration = TimeSpan.FromMilliseconds(ms);
            var ani = new DoubleAnimation(startX, targetX, duration)
            { AutoReverse = false };
            ani.Completed += (s, e) => actionComplete?.Invoke();
            translation.BeginAnimation(TranslateTransform.XProperty, ani);
        }
        public static void TranslateY(TranslateTransform translation, int targetY, int ms, Action actionComplete = null)
        {
            var duration = TimeSpan.FromMilliseconds(ms);
            // With only a target given, the animation starts from the property's current value.
            var ani = new DoubleAnimation( targetY, duration);
            ani.Completed += (s, e) => actionComplete?.Invoke();
            translation.BeginAnimation(TranslateTransform.YProperty, ani);
        }
        public static void TranslateYRelative(TranslateTransform translation, int y, int ms, Action actionComplete = null)
        {
            var curPos = translation.Y;
            var duration = TimeSpan.FromMilliseconds(ms);
            // The target is the current Y plus y. For example, a Y of 40 and a y of -10 animate to
            // 30.
            var ani = new DoubleAnimation(curPos+y,duration);
            ani.Completed += (s, e) => actionComplete?.Invoke();
            translation.BeginAnimation(TranslateTransform.YProperty, ani);
        }
    }
}

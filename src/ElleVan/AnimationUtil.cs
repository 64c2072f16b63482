/*
 * Animates an element's translation, X rotation and zoom (its projection's global Z offset) to a
 * value over a duration in milliseconds, calling the optional callback once done, and returns the
 * started Storyboard so that it can be stopped. TransformUtil sets the same values at once.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace ElleVan
{
    public static class AnimationUtil
    {
        public static Storyboard translateX(this UIElement ui, double x, int duration, Action callback = null)
        {
            TransformUtil.getTranslateTransform(ui);
            return animate(ui, "(UIElement.RenderTransform).(TranslateTransform.X)", x, duration, callback);
        }

        public static Storyboard translateY(this UIElement ui, double y, int duration, Action callback = null)
        {
            TransformUtil.getTranslateTransform(ui);
            return animate(ui, "(UIElement.RenderTransform).(TranslateTransform.Y)", y, duration, callback);
        }

        public static Storyboard rotateX(this UIElement ui, double angle, int duration, Action callback = null)
        {
            TransformUtil.getPlaneProjection(ui);
            return animate(ui, "(UIElement.Projection).(PlaneProjection.RotationX)", angle, duration, callback);
        }

        public static Storyboard zoom(this UIElement ui, double z, int duration, Action callback = null)
        {
            TransformUtil.getPlaneProjection(ui);
            return animate(ui, "(UIElement.Projection).(PlaneProjection.GlobalOffsetZ)", z, duration, callback);
        }

        private static Storyboard animate(UIElement ui, string path, double to, int duration, Action callback)
        {
            DoubleAnimation animation = new DoubleAnimation();
            animation.To = to;
            animation.Duration = new TimeSpan(0, 0, 0, 0, duration);
            Storyboard.SetTarget(animation, ui);
            Storyboard.SetTargetProperty(animation, new PropertyPath(path));

            var storyboard = new Storyboard();
            storyboard.Children.Add(animation);
            if (callback != null)
            {
                storyboard.Completed += (s, e) => callback();
            }
            storyboard.Begin();
            return storyboard;
        }
    }
}

/*
 * Reads and sets an element's translation (through a TranslateTransform as its RenderTransform)
 * and its rotation and global Z offset (through a PlaneProjection as its Projection), creating
 * either when the element does not have one yet.
 */
using System.Windows;
using System.Windows.Media;

namespace ElleVan
{
    /// <summary>
    /// Each setter and getter goes through the two helpers at the end, so reading or setting one
    /// value also installs the transform or projection that AnimationUtil's property paths then
    /// animate.
    /// </summary>
    public static class TransformUtil
    {
        /// <summary>
        /// Reading changes the element too: with no TranslateTransform in place, one is created and
        /// 0 is returned.
        /// </summary>
        public static double getTranslateX(this UIElement ui)
        {
            return getTranslateTransform(ui).X;
        }

        public static double getTranslateY(this UIElement ui)
        {
            return getTranslateTransform(ui).Y;
        }

        public static void setTranslateX(this UIElement ui, double x)
        {
            getTranslateTransform(ui).X = x;
        }

        public static void setTranslateY(this UIElement ui, double y)
        {
            getTranslateTransform(ui).Y = y;
        }

        public static void setRotateX(this UIElement ui, double angle)
        {
            getPlaneProjection(ui).RotationX = angle;
        }

        public static void setRotateZ(this UIElement ui, double angle)
        {
            getPlaneProjection(ui).RotationZ = angle;
        }

        public static void setGlobalOffsetZ(this UIElement ui, double z)
        {
            getPlaneProjection(ui).GlobalOffsetZ = z;
        }

        /// <summary>
        /// Any RenderTransform that is not a TranslateTransform, such as a group or a scale, is
        /// replaced and lost, and the new transform starts at X = 0, Y = 0.
        /// </summary>
        internal static TranslateTransform getTranslateTransform(UIElement ui)
        {
            var transform = ui.RenderTransform as TranslateTransform;
            if (transform == null)
            {
                transform = new TranslateTransform();
                ui.RenderTransform = transform;
            }
            return transform;
        }

        /// <summary>
        /// Likewise a Projection of another type is replaced by a PlaneProjection whose rotations
        /// and offsets all start at 0.
        /// </summary>
        internal static PlaneProjection getPlaneProjection(UIElement ui)
        {
            var projection = ui.Projection as PlaneProjection;
            if (projection == null)
            {
                projection = new PlaneProjection();
                ui.Projection = projection;
            }
            return projection;
        }
    }
}

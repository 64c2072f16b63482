// Stand-in for Silverlight's System.Windows.Media, .Animation and .Imaging: colours and brushes
// (from XAML names and # strings), transforms and projections, the visual tree, storyboards that
// set each animation's To once its duration has passed, and bitmaps decoded with StbImageSharp
// and saved as JPEG with StbImageWriteSharp.
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Threading;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ImageTools")]

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }

    public static class Colors
    {
        public static Color Black { get { return Color.FromArgb(0xFF, 0, 0, 0); } }
        public static Color White { get { return Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF); } }
        public static Color LightGray { get { return Color.FromArgb(0xFF, 0xD3, 0xD3, 0xD3); } }
    }

    [TypeConverter(typeof(BrushConverter))]
    public abstract class Brush : DependencyObject { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    /// <summary>XAML text to a brush: a colour name of Colors, #RRGGBB or #AARRGGBB.</summary>
    internal class BrushConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = ((string)value).Trim();
            if (!text.StartsWith("#"))
                return new SolidColorBrush((Color)typeof(Colors).GetProperty(text).GetValue(null));
            uint argb = uint.Parse(text.Substring(1), NumberStyles.HexNumber);
            if (text.Length == 7) argb |= 0xFF000000;
            return new SolidColorBrush(Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb));
        }
    }

    public class FontFamily
    {
        public FontFamily(string familyName) { Source = familyName; }
        public string Source { get; private set; }
    }

    [TypeConverter(typeof(ImageSourceConverter))]
    public abstract class ImageSource : DependencyObject { }

    /// <summary>XAML text to an image: a BitmapImage of that (content) address.</summary>
    internal class ImageSourceConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return new Imaging.BitmapImage(new Uri((string)value, UriKind.RelativeOrAbsolute));
        }
    }

    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public abstract class Projection : DependencyObject { }

    public class PlaneProjection : Projection
    {
        public double RotationX { get; set; }
        public double RotationY { get; set; }
        public double RotationZ { get; set; }
        public double GlobalOffsetZ { get; set; }
    }

    public abstract class Transform : DependencyObject { }

    public class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(DependencyObject reference)
        {
            var element = reference as UIElement;
            return element == null ? 0 : element.VisualChildren.Count;
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return ((UIElement)reference).VisualChildren[childIndex];
        }
    }
}

namespace System.Windows.Media.Animation
{
    public struct Duration
    {
        public Duration(TimeSpan timeSpan) : this() { TimeSpan = timeSpan; }
        public TimeSpan TimeSpan { get; private set; }
        public static implicit operator Duration(TimeSpan timeSpan) { return new Duration(timeSpan); }
    }

    public abstract class Timeline : DependencyObject
    {
        internal DependencyObject target;
        internal PropertyPath targetProperty;
        public Duration Duration { get; set; }
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
    }

    public class Storyboard : Timeline
    {
        private Dispatcher.Timer pending;

        public List<Timeline> Children { get; } = new List<Timeline>();
        public event EventHandler Completed;

        public static void SetTarget(Timeline timeline, DependencyObject target) { timeline.target = target; }
        public static void SetTargetProperty(Timeline element, PropertyPath path) { element.targetProperty = path; }

        /// <summary>Once the longest child's duration has passed, sets each child's target
        /// property to its To, then raises Completed.</summary>
        public void Begin()
        {
            Stop();
            var children = Children.OfType<DoubleAnimation>().ToList();
            double ms = children.Select(c => c.Duration.TimeSpan.TotalMilliseconds).DefaultIfEmpty(0).Max();
            // No values in between are set: each target keeps its old value until the longest
            // duration has passed, then jumps to To, where Silverlight moves it gradually; From is
            // not used.
            pending = Dispatcher.UI.Schedule(ms, () =>
            {
                pending = null;
                foreach (var animation in children)
                    if (animation.To.HasValue) SetPath(animation.target, animation.targetProperty.Path, animation.To.Value);
                if (Completed != null) Completed(this, EventArgs.Empty);
            });
        }

        public void Stop()
        {
            // Stop only cancels a pending set; Silverlight's Stop also returns animated properties
            // to their values before the animation.
            if (pending != null) pending.cancelled = true;
            pending = null;
        }

        public void Pause()
        {
            // Pause stops for good here, dropping the pending values; Silverlight's holds the
            // current value for Resume.
            Stop();
        }

        // "(UIElement.Projection).(PlaneProjection.RotationX)": follows each property in turn.
        private static void SetPath(object target, string path, double value)
        {
            var names = path.Split(new[] { ".(" }, StringSplitOptions.None)
                .Select(step => step.Trim('(', ')').Split('.').Last()).ToArray();
            for (int i = 0; i < names.Length - 1; i++)
                target = target.GetType().GetProperty(names[i]).GetValue(target);
            target.GetType().GetProperty(names[names.Length - 1]).SetValue(target, value);
        }
    }
}

namespace System.Windows.Media.Imaging
{
    [Flags]
    public enum BitmapCreateOptions { None = 0, DelayCreation = 2, IgnoreImageCache = 8, BackgroundCreation = 16 }

    public abstract class BitmapSource : ImageSource
    {
        private int width, height;
        private int[] pixels;

        public int PixelWidth { get { Decode(); return width; } }
        public int PixelHeight { get { Decode(); return height; } }

        /// <summary>Pixels as ARGB ints, row by row.</summary>
        internal int[] Pixels { get { Decode(); return pixels; } }

        internal virtual void Decode() { }

        /// <summary>The pixels as RGBA bytes, for the image writers.</summary>
        internal byte[] ToRgba()
        {
            var argb = Pixels;
            var rgba = new byte[argb.Length * 4];
            for (int i = 0; i < argb.Length; i++)
            {
                rgba[i * 4] = (byte)(argb[i] >> 16);
                rgba[i * 4 + 1] = (byte)(argb[i] >> 8);
                rgba[i * 4 + 2] = (byte)argb[i];
                rgba[i * 4 + 3] = (byte)(argb[i] >> 24);
            }
            return rgba;
        }

        internal void SetPixels(int w, int h, int[] argb)
        {
            width = w;
            height = h;
            pixels = argb;
        }

        public void SetSource(Stream streamSource)
        {
            var image = StbImageSharp.ImageResult.FromStream(streamSource, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            var argb = new int[image.Width * image.Height];
            for (int i = 0; i < argb.Length; i++)
            {
                var d = image.Data;
                argb[i] = d[i * 4 + 3] << 24 | d[i * 4] << 16 | d[i * 4 + 1] << 8 | d[i * 4 + 2];
            }
            SetPixels(image.Width, image.Height, argb);
        }
    }

    public class BitmapImage : BitmapSource
    {
        private bool decoded;

        public BitmapImage() { }
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
            // A web address downloads in the background, as on the phone; a failed one stays empty.
            if (!uriSource.IsAbsoluteUri || !uriSource.Scheme.StartsWith("http")) return;
            var client = new System.Net.WebClient();
            // A failed download gives no ImageFailed event, which Silverlight's BitmapImage
            // raises.
            client.DownloadDataCompleted += (s, e) => { try { SetSource(new MemoryStream(e.Result)); } catch (Exception) { } };
            client.DownloadDataAsync(uriSource);
        }

        public BitmapCreateOptions CreateOptions { get; set; }
        public Uri UriSource { get; set; }

        /// <summary>A relative address names a content file of the app, decoded when first needed.</summary>
        internal override void Decode()
        {
            if (decoded || UriSource == null || UriSource.IsAbsoluteUri) return;
            decoded = true;
            var file = Path.Combine(AppContext.BaseDirectory, UriSource.OriginalString.TrimStart('/'));
            if (File.Exists(file))
                using (var stream = File.OpenRead(file)) SetSource(stream);
        }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(BitmapSource source)
        {
            SetPixels(source.PixelWidth, source.PixelHeight, (int[])(source.Pixels ?? new int[0]).Clone());
        }

        public new int[] Pixels { get { return base.Pixels; } }
    }

    public static class Extensions
    {
        /// <summary>Encodes the bitmap as a JPEG of the given quality into the stream.</summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            // targetWidth, targetHeight and orientation are ignored: the JPEG keeps the bitmap's
            // own size, where the phone's SaveJpeg scales to the target size.
            new StbImageWriteSharp.ImageWriter().WriteJpg(bitmap.ToRgba(), bitmap.PixelWidth, bitmap.PixelHeight,
                StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, targetStream, quality);
        }
    }
}

namespace System.Windows.Media.Effects
{
    public abstract class Effect : DependencyObject { }
}

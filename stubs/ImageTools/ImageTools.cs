// Replacement for the ImageTools library: ToImage() turns a WriteableBitmap into an ExtendedImage,
// and PngEncoder writes it as real PNG bytes with StbImageWriteSharp.
using System.IO;
using System.Windows.Media.Imaging;

namespace ImageTools
{
    public class ExtendedImage
    {
        internal int width, height;
        internal byte[] rgba;
    }

    public static class ImageExtensions
    {
        public static ExtendedImage ToImage(this WriteableBitmap bitmap)
        {
            return new ExtendedImage { width = bitmap.PixelWidth, height = bitmap.PixelHeight, rgba = bitmap.ToRgba() };
        }
    }
}

namespace ImageTools.IO.Png
{
    public class PngEncoder
    {
        public void Encode(ExtendedImage image, Stream stream)
        {
            new StbImageWriteSharp.ImageWriter().WritePng(image.rgba, image.width, image.height,
                StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
        }
    }
}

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
            var pixels = bitmap.Pixels;
            var image = new ExtendedImage { width = bitmap.PixelWidth, height = bitmap.PixelHeight, rgba = new byte[pixels.Length * 4] };
            for (int i = 0; i < pixels.Length; i++)
            {
                image.rgba[i * 4] = (byte)(pixels[i] >> 16);
                image.rgba[i * 4 + 1] = (byte)(pixels[i] >> 8);
                image.rgba[i * 4 + 2] = (byte)pixels[i];
                image.rgba[i * 4 + 3] = (byte)(pixels[i] >> 24);
            }
            return image;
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

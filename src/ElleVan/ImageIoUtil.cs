/*
 * Static helpers that build BitmapImage objects from packaged content or isolated storage, and
 * write bitmaps back to isolated storage as JPEG or PNG. Each save deletes any file of the same
 * name first and then encodes into a newly created file, so the result replaces the old file
 * rather than appending to it.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows.Resources;
using System.Windows;
using System.Windows.Media.Imaging;
using ImageTools;
using ImageTools.IO.Png;

namespace ElleVan {
public class ImageIoUtil
{
    public static BitmapImage loadFromContent(string filename) {
        // Without options, creation is delayed until the image is needed.
        return loadFromContent(filename, BitmapCreateOptions.DelayCreation);
    }
	public static BitmapImage loadFromContent(string filename, BitmapCreateOptions options) {
		// The name is taken as a relative URI, so it resolves against the application's content
		// rather than isolated storage.
		return new BitmapImage {
			CreateOptions=options,
			UriSource=new Uri(filename, UriKind.Relative)
		};
	}
    
    public static BitmapImage loadFromIso(string filename) {
        BitmapImage bitmap = new BitmapImage();
        // None asks for creation without delay, since the stream is closed as soon as SetSource
        // returns; if the file is absent, the bitmap is returned with no source.
        bitmap.CreateOptions = BitmapCreateOptions.None;
        using(IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication()){
            if (store.FileExists(filename)) {
                using (IsolatedStorageFileStream stream = store.OpenFile(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
                    bitmap.SetSource(stream);
                }
            }
        }
        return bitmap;
    }

    public static void saveAsJpg(BitmapImage bitmap, string fileName, int quality) {
        saveAsJpg(new WriteableBitmap(bitmap), fileName, quality);
    }
    public static void saveAsJpg(WriteableBitmap bitmap, string fileName, int quality) {
        using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication()) {
            if (store.FileExists(fileName)) {
                store.DeleteFile(fileName);
            }
            using (IsolatedStorageFileStream stream = store.CreateFile(fileName)) {
                // The image keeps its own pixel size, orientation 0 is passed, and quality goes
                // straight to SaveJpeg.
                bitmap.SaveJpeg(stream, bitmap.PixelWidth, bitmap.PixelHeight, 0, quality);
                stream.Close();
            }
        }
    }
    public static void saveAsPng(BitmapImage bitmap, string fileName) {
        saveAsPng(new WriteableBitmap(bitmap), fileName);
    }
    public static void saveAsPng(WriteableBitmap bitmap, string fileName) {
        using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication()) {
            if (store.FileExists(fileName)) {
                store.DeleteFile(fileName);
            }
            // The ImageTools PngEncoder works on this converted image, not on the WriteableBitmap.
            var extendedImage = bitmap.ToImage();
            var pngEncoder = new PngEncoder();
            using (var stream = new IsolatedStorageFileStream(fileName, System.IO.FileMode.Create, store)) {
                pngEncoder.Encode(extendedImage, stream);
                stream.Close();
            }
        }
    }
}
}

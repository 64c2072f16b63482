/*
 * Fetches a URI asynchronously with WebClient, reads the whole response stream into one byte array
 * and passes it to the callback, which receives null instead when the request reported an error.
 */
using System;
using System.Net;

namespace ElleVan
{
public class FileDownloadUtil {
    // Download the file at the specified URI
    public static void download(Uri uri, Action<byte[]> callback) {
        WebClient wc = new WebClient();
        wc.OpenReadCompleted += (object s, OpenReadCompletedEventArgs e) => {
            if (e.Error == null) {
                // Both buffers start at 65535 bytes and the buffer grows by that step, so a
                // 100000-byte body grows it once to 131070 before the final trim to 100000.
                int step = ushort.MaxValue;
                byte[] buffer = new byte[step];
                byte[] chunk = new byte[step];
                var res = e.Result;
                int chunkSize = 0,totalSize = 0;
                while ((chunkSize = res.Read(chunk, 0, chunk.Length)) > 0) {
                    if (totalSize + chunkSize > buffer.Length) {
                        Array.Resize(ref buffer, buffer.Length + step);
                    }
                    Array.Copy(chunk, 0, buffer, totalSize, chunkSize);
                    totalSize += chunkSize;
                }
                res.Close();
                Array.Resize(ref buffer, totalSize);
                callback(buffer);
            } else {
                DebugUtil.console("download error =", e.Error);
                callback(null);
            }
        };

        // Start the file download
        wc.OpenReadAsync(uri);
    }
}
}

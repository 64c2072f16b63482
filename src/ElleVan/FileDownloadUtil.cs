/*
 * Downloads a URI asynchronously with WebClient, copies the response stream into one byte array,
 * and passes it to the callback, or null if the request failed.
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
                int step = ushort.MaxValue;
                byte[] buffer = new byte[step];
                byte[] reader = new byte[step];
                var res = e.Result;
                int csize = 0,rsize = 0;
                while ((csize = res.Read(reader, 0, reader.Length)) > 0) {
                    // Growing by one step always leaves room, because a read returns at most 65535
                    // bytes; 100000 bytes read as 65535 then 34465 grow the buffer to 131070, and
                    // the resize below trims it to 100000.
                    if (rsize + csize > buffer.Length) {
                        Array.Resize(ref buffer, buffer.Length + step);
                    }
                    Array.Copy(reader, 0, buffer, rsize, csize);
                    rsize += csize;
                }
                res.Close();
                Array.Resize(ref buffer, rsize);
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

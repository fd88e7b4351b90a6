/*
 * GZip over strings: ZipString gives Base64 of the compressed UTF-8 bytes, UnzipString reverses it.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

public static class Zipper
{
    public static string ZipString(string text)
    {
        // The bytes are read after the using block, because GZipStream writes its last block only
        // when it is disposed; ToArray still works on the closed MemoryStream.
        MemoryStream output = new MemoryStream();
        using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            zip.Write(bytes, 0, bytes.Length);
        }
        return Convert.ToBase64String(output.ToArray());
    }

    public static string UnzipString(string text)
    {
        // Text that is not Base64 throws a FormatException here.
        using (GZipStream zip = new GZipStream(new MemoryStream(Convert.FromBase64String(text)), CompressionMode.Decompress))
        using (StreamReader reader = new StreamReader(zip, Encoding.UTF8))
        {
            return reader.ReadToEnd();
        }
    }
}

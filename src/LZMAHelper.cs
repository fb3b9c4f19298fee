using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

/// <summary>
/// Unpacks bundles that the patch server sends LZMA-compressed, in the 7-Zip SDK's layout: 5 bytes
/// of coder properties, the unpacked size as 8 little-endian bytes, then the packed data.
/// </summary>
public static class LZMAHelper
{
    /// <summary>
    /// Decodes the stream from its current position and writes the result to outFile, replacing
    /// it. An unpacked size of -1 means the data ends with an end marker.
    /// </summary>
    public static void DecompressFileLZMA(MemoryStream inStream, string outFile)
    {
        byte[] properties = new byte[5];
        inStream.Read(properties, 0, properties.Length);
        byte[] sizeBytes = new byte[8];
        inStream.Read(sizeBytes, 0, sizeBytes.Length);
        long outSize = BitConverter.ToInt64(sizeBytes, 0);

        IOTools.DirectoryExists(outFile);
        using (LzmaStream decoder = new LzmaStream(properties, inStream, inStream.Length - inStream.Position, outSize))
        using (FileStream outStream = new FileStream(outFile, FileMode.Create))
        {
            decoder.CopyTo(outStream);
        }
    }
}

using System;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// MD5 of a local file in the form the bundle lists give it. Each call has its own hasher, so the
/// patch threads can call it together.
/// </summary>
public static class FileMD5Helper
{
    /// <summary>
    /// Upper-case hex digest, e.g. "D41D8CD98F00B204E9800998ECF8427E" for an empty file.
    /// </summary>
    public static string GenerateFileMD5Upper(string fileName)
    {
        using (MD5 md5 = MD5.Create())
        using (FileStream stream = File.OpenRead(fileName))
        {
            return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);
        }
    }
}

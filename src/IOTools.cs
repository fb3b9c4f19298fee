using System.IO;

/// <summary>
/// File helpers for the bundle downloads.
/// </summary>
public static class IOTools
{
    /// <summary>
    /// Makes sure the folder that will hold the file exists, creating it when it does not.
    /// </summary>
    public static void DirectoryExists(string filePath)
    {
        string directory = Path.GetDirectoryName(filePath);
        if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
    }

    public static void DeleteFile(string filePath)
    {
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }
}

/// <summary>
/// One bundle listed in BundleInfoFile.txt or FirstPatchFile.txt on the patch server. FileName is
/// the asset loaded from the bundle, MD5 the upper-case hex digest of the served file.
/// </summary>
public class BundleFileInfo
{
    public string BundleName;
    public string DirectoryName;
    public string BundleExtension;
    public string FileName;
    public string MD5;
    public long Size;
}

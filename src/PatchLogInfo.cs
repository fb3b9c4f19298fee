/// <summary>
/// One record of the local patchlog: a bundle that is downloaded, with the MD5 it had then.
/// </summary>
public class PatchLogInfo
{
    public string BundleName;
    public string BundleExtension;
    public string DirectoryName;
    public string MD5;
}

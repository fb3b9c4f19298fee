/*
 * Plain record for one entry of a file list: name, relative path, MD5, version, size, priority and
 * state.
 */
namespace FileListInfoGenerator
{
    public class FileInfoData
    {
        public string Name = "1";
        public string RelatedPath;
        public string MD5;
        public int version;
        public const string PriorityName = "Priority";
        public long Size;
        public int Priority;
        public eFileDataState FileState;
    }
}

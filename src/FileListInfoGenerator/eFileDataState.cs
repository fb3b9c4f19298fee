/*
 * Lists the four states a file data entry can take: Common, New, Update, Lost.
 */
using LitJson;

namespace FileListInfoGenerator
{
    public enum eFileDataState
    {
        Common,
        New,
        Update,
        Lost,
    }
}

// Stand-in for the LZMA SDK's coder property ids, which the project's own SevenZip interfaces name.
namespace SevenZip
{
    public enum CoderPropID
    {
        DictionarySize,
        PosStateBits,
        LitContextBits,
        LitPosBits,
        NumFastBytes,
        MatchFinder,
        EndMarker
    }
}

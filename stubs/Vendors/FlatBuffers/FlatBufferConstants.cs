// Stand-in for the FlatBuffers C# runtime, old (<= 1.4) API: format constants.
namespace FlatBuffers
{
    public static class FlatBufferConstants
    {
        public const int FileIdentifierLength = 4;
    }
}

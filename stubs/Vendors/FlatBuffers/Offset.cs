// Stand-in for the FlatBuffers C# runtime, old (<= 1.4) API: typed offsets handed between builder calls.
namespace FlatBuffers
{
    /// <summary>Offset of a finished table of type T, counted from the end of the builder's buffer.</summary>
    public struct Offset<T> where T : class
    {
        public int Value;
        public Offset(int value) { Value = value; }
    }

    /// <summary>Offset of a finished string.</summary>
    public struct StringOffset
    {
        public int Value;
        public StringOffset(int value) { Value = value; }
    }

    /// <summary>Offset of a finished vector.</summary>
    public struct VectorOffset
    {
        public int Value;
        public VectorOffset(int value) { Value = value; }
    }
}

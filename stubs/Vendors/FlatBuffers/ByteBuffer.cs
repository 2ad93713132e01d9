// Stand-in for the FlatBuffers C# runtime, old (<= 1.4) API: ByteBuffer.
// A byte array read and written little-endian, with a Position where the finished data starts.
using System;
using System.Buffers.Binary;

namespace FlatBuffers
{
    public class ByteBuffer
    {
        private byte[] _buffer;
        private int _pos;

        public ByteBuffer(byte[] buffer) : this(buffer, 0) { }

        public ByteBuffer(byte[] buffer, int pos)
        {
            _buffer = buffer;
            _pos = pos;
        }

        public int Position
        {
            get { return _pos; }
            set { _pos = value; }
        }

        public int Length { get { return _buffer.Length; } }

        public byte[] Data { get { return _buffer; } }

        public byte[] ToArray(int pos, int len)
        {
            var arr = new byte[len];
            Buffer.BlockCopy(_buffer, pos, arr, 0, len);
            return arr;
        }

        private void Check(int offset, int size)
        {
            if (offset < 0 || offset > _buffer.Length - size)
                throw new ArgumentOutOfRangeException("offset", "FlatBuffers: read or write at " + offset + " of " + size + " bytes is outside a buffer of " + _buffer.Length);
        }

        /// <summary>
        /// This stub offers only signed byte, 16-bit and 32-bit reads and writes. The FlatBuffers
        /// ByteBuffer also reads and writes unsigned, 64-bit and floating-point values.
        /// </summary>
        public byte Get(int index) { Check(index, 1); return _buffer[index]; }
        public short GetShort(int offset) { Check(offset, 2); return BinaryPrimitives.ReadInt16LittleEndian(_buffer.AsSpan(offset)); }
        public int GetInt(int offset) { Check(offset, 4); return BinaryPrimitives.ReadInt32LittleEndian(_buffer.AsSpan(offset)); }

        public void PutByte(int offset, byte value) { Check(offset, 1); _buffer[offset] = value; }
        public void PutByte(int offset, byte value, int count)
        {
            Check(offset, count);
            for (int i = 0; i < count; i++) _buffer[offset + i] = value;
        }
        public void PutShort(int offset, short value) { Check(offset, 2); BinaryPrimitives.WriteInt16LittleEndian(_buffer.AsSpan(offset), value); }
        public void PutInt(int offset, int value) { Check(offset, 4); BinaryPrimitives.WriteInt32LittleEndian(_buffer.AsSpan(offset), value); }
    }
}

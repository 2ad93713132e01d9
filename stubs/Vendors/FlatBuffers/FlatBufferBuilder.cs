// Stand-in for the FlatBuffers C# runtime, old (<= 1.4) API: FlatBufferBuilder.
// Writes a buffer from the back to the front: objects, vectors and strings are finished one at a time and
// referred to by their Offset (distance from the end of the buffer); vtables are shared between tables
// that have the same layout. The result is the standard FlatBuffers binary format.
using System;
using System.Collections.Generic;
using System.Text;

namespace FlatBuffers
{
    public class FlatBufferBuilder
    {
        private int _space;
        private ByteBuffer _bb;
        private int _minAlign = 1;

        private int[] _vtable = new int[16];
        private int _vtableSize = -1;
        private int _objectStart;
        private readonly List<int> _vtables = new List<int>();
        private int _vectorNumElems;
        private bool _nested;

        public FlatBufferBuilder(int initialSize)
        {
            if (initialSize <= 0)
                throw new ArgumentOutOfRangeException("initialSize", initialSize, "Must be greater than zero");
            _space = initialSize;
            _bb = new ByteBuffer(new byte[initialSize]);
        }

        /// <summary>When set, fields equal to their default are written too.</summary>
        public bool ForceDefaults { get; set; }

        /// <summary>Bytes written so far, i.e. the offset of the last thing written.</summary>
        public int Offset { get { return _bb.Length - _space; } }

        public void Pad(int size)
        {
            _space -= size;
            _bb.PutByte(_space, 0, size);
        }

        private void GrowBuffer()
        {
            byte[] oldBuf = _bb.Data;
            int oldSize = oldBuf.Length;
            if ((oldSize & 0xC0000000) != 0)
                throw new Exception("FlatBuffers: cannot grow buffer beyond 2 gigabytes.");
            int newSize = oldSize << 1;
            var newBuf = new byte[newSize];
            Buffer.BlockCopy(oldBuf, 0, newBuf, newSize - oldSize, oldSize);
            _bb = new ByteBuffer(newBuf, newSize);
        }

        /// <summary>
        /// Makes room for a value of the given size after additionalBytes are written, aligned to size.
        /// </summary>
        public void Prep(int size, int additionalBytes)
        {
            if (size > _minAlign)
                _minAlign = size;
            int alignSize = ((~(_bb.Length - _space + additionalBytes)) + 1) & (size - 1);
            while (_space < alignSize + size + additionalBytes)
            {
                int oldBufSize = _bb.Length;
                GrowBuffer();
                _space += _bb.Length - oldBufSize;
            }
            if (alignSize > 0)
                Pad(alignSize);
        }

        public void PutBool(bool x) { _space -= 1; _bb.PutByte(_space, (byte)(x ? 1 : 0)); }
        public void PutByte(byte x) { _space -= 1; _bb.PutByte(_space, x); }
        public void PutShort(short x) { _space -= 2; _bb.PutShort(_space, x); }
        public void PutInt(int x) { _space -= 4; _bb.PutInt(_space, x); }

        public void AddBool(bool x) { Prep(1, 0); PutBool(x); }
        public void AddByte(byte x) { Prep(1, 0); PutByte(x); }
        public void AddShort(short x) { Prep(2, 0); PutShort(x); }
        public void AddInt(int x) { Prep(4, 0); PutInt(x); }

        /// <summary>Writes a 32-bit offset to something written earlier, relative to where it lands.</summary>
        public void AddOffset(int off)
        {
            Prep(sizeof(int), 0);
            if (off > Offset)
                throw new ArgumentException("FlatBuffers: offset refers to something not yet written", "off");
            off = Offset - off + sizeof(int);
            PutInt(off);
        }

        public void StartVector(int elemSize, int count, int alignment)
        {
            NotNested();
            _vectorNumElems = count;
            Prep(sizeof(int), elemSize * count);
            Prep(alignment, elemSize * count);
        }

        public VectorOffset EndVector()
        {
            PutInt(_vectorNumElems);
            return new VectorOffset(Offset);
        }

        public StringOffset CreateString(string s)
        {
            NotNested();
            AddByte(0);
            byte[] utf8 = Encoding.UTF8.GetBytes(s);
            StartVector(1, utf8.Length, 1);
            _space -= utf8.Length;
            Buffer.BlockCopy(utf8, 0, _bb.Data, _space, utf8.Length);
            return new StringOffset(EndVector().Value);
        }

        private void NotNested()
        {
            if (_nested)
                throw new Exception("FlatBuffers: object serialization must not be nested.");
        }

        public void StartObject(int numfields)
        {
            if (numfields < 0)
                throw new ArgumentOutOfRangeException("numfields", "Flatbuffers: invalid numfields");
            NotNested();
            if (_vtable.Length < numfields)
                _vtable = new int[numfields];
            else
                Array.Clear(_vtable, 0, _vtable.Length);
            _vtableSize = numfields;
            _nested = true;
            _objectStart = Offset;
        }

        /// <summary>Records that field voffset of the current object was just written.</summary>
        public void Slot(int voffset)
        {
            if (voffset >= _vtableSize)
                throw new IndexOutOfRangeException("Flatbuffers: invalid voffset " + voffset);
            _vtable[voffset] = Offset;
        }

        public void AddBool(int o, bool x, bool d) { if (ForceDefaults || x != d) { AddBool(x); Slot(o); } }
        public void AddByte(int o, byte x, byte d) { if (ForceDefaults || x != d) { AddByte(x); Slot(o); } }
        public void AddShort(int o, short x, int d) { if (ForceDefaults || x != d) { AddShort(x); Slot(o); } }
        public void AddInt(int o, int x, int d) { if (ForceDefaults || x != d) { AddInt(x); Slot(o); } }
        public void AddOffset(int o, int x, int d) { if (x != d) { AddOffset(x); Slot(o); } }

        /// <summary>
        /// Finishes the current object: writes its vtable (or points at an identical earlier one) and
        /// returns the object's offset.
        /// </summary>
        public int EndObject()
        {
            if (_vtableSize < 0)
                throw new InvalidOperationException("Flatbuffers: calling EndObject without a StartObject");

            AddInt(0); // placeholder for the offset to the vtable
            int vtableLoc = Offset;

            int i = _vtableSize - 1;
            for (; i >= 0 && _vtable[i] == 0; i--) { } // trailing absent fields need no slot
            int trimmedSize = i + 1;
            for (; i >= 0; i--)
            {
                short off = (short)(_vtable[i] != 0 ? vtableLoc - _vtable[i] : 0);
                AddShort(off);
                _vtable[i] = 0;
            }

            const int standardFields = 2; // vtable size, object size
            AddShort((short)(vtableLoc - _objectStart));
            AddShort((short)((trimmedSize + standardFields) * sizeof(short)));

            int existingVtable = 0;
            foreach (int vt in _vtables)
            {
                int vt1 = _bb.Length - vt;
                int vt2 = _space;
                short len = _bb.GetShort(vt1);
                if (len != _bb.GetShort(vt2))
                    continue;
                bool same = true;
                for (int j = sizeof(short); j < len; j += sizeof(short))
                {
                    if (_bb.GetShort(vt1 + j) != _bb.GetShort(vt2 + j)) { same = false; break; }
                }
                if (same) { existingVtable = vt; break; }
            }

            if (existingVtable != 0)
            {
                // Drop the vtable just written and point at the earlier identical one.
                _space = _bb.Length - vtableLoc;
                _bb.PutInt(_space, existingVtable - vtableLoc);
            }
            else
            {
                _vtables.Add(Offset);
                _bb.PutInt(_bb.Length - vtableLoc, Offset - vtableLoc);
            }

            _vtableSize = -1;
            _nested = false;
            return vtableLoc;
        }

        /// <summary>Writes the root offset; the data then runs from the buffer's Position to the end.</summary>
        public void Finish(int rootTable)
        {
            Prep(_minAlign, sizeof(int));
            AddOffset(rootTable);
            _bb.Position = _space;
        }

        /// <summary>Like Finish, with a 4-character file identifier right after the root offset.</summary>
        public void Finish(int rootTable, string fileIdentifier)
        {
            if (fileIdentifier == null || fileIdentifier.Length != FlatBufferConstants.FileIdentifierLength)
                throw new ArgumentException("FlatBuffers: file identifier must be of length " + FlatBufferConstants.FileIdentifierLength, "fileIdentifier");
            Prep(_minAlign, sizeof(int) + FlatBufferConstants.FileIdentifierLength);
            for (int i = FlatBufferConstants.FileIdentifierLength - 1; i >= 0; i--)
                AddByte((byte)fileIdentifier[i]);
            Finish(rootTable);
        }

        /// <summary>A copy of the finished data (from DataBuffer.Position to the end).</summary>
        public byte[] SizedByteArray()
        {
            return _bb.ToArray(_bb.Position, _bb.Length - _bb.Position);
        }
    }
}

// Stand-in for the FlatBuffers C# runtime, old (<= 1.4) API: Table, the base class of generated tables.
// A table starts with a 32-bit signed offset back to its vtable; the vtable holds its own size in bytes,
// the table's size, then one 16-bit offset per field (0 = field absent).
using System;
using System.Text;

namespace FlatBuffers
{
    public abstract class Table
    {
        protected int bb_pos;
        protected ByteBuffer bb;

        /// <summary>Offset of the field at vtableOffset from the table start, or 0 when the field is absent.</summary>
        protected int __offset(int vtableOffset)
        {
            int vtable = bb_pos - bb.GetInt(bb_pos);
            return vtableOffset < bb.GetShort(vtable) ? (int)bb.GetShort(vtable + vtableOffset) : 0;
        }

        /// <summary>Follows the 32-bit relative offset stored at offset.</summary>
        protected int __indirect(int offset)
        {
            return offset + bb.GetInt(offset);
        }

        /// <summary>Reads the string referenced from offset (UTF-8, length-prefixed).</summary>
        protected string __string(int offset)
        {
            offset += bb.GetInt(offset);
            int len = bb.GetInt(offset);
            int start = offset + sizeof(int);
            if (len < 0 || start + len > bb.Length)
                throw new ArgumentOutOfRangeException("offset", "FlatBuffers: string runs past the buffer");
            return Encoding.UTF8.GetString(bb.Data, start, len);
        }

        /// <summary>Element count of the vector whose field offset is given (relative to the table).</summary>
        protected int __vector_len(int offset)
        {
            offset += bb_pos;
            offset += bb.GetInt(offset);
            return bb.GetInt(offset);
        }

        /// <summary>Position of the first element of the vector whose field offset is given.</summary>
        protected int __vector(int offset)
        {
            offset += bb_pos;
            return offset + bb.GetInt(offset) + sizeof(int);
        }

        /// <summary>True when the four bytes after the root offset spell ident.</summary>
        protected static bool __has_identifier(ByteBuffer bb, string ident)
        {
            if (ident.Length != FlatBufferConstants.FileIdentifierLength)
                throw new ArgumentException("FlatBuffers: file identifier must be of length " + FlatBufferConstants.FileIdentifierLength, "ident");
            if (bb.Position + sizeof(int) + FlatBufferConstants.FileIdentifierLength > bb.Length)
                return false;
            for (int i = 0; i < FlatBufferConstants.FileIdentifierLength; i++)
            {
                if (ident[i] != (char)bb.Get(bb.Position + sizeof(int) + i))
                    return false;
            }
            return true;
        }
    }
}

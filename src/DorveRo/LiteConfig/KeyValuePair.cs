/*
 * Stores one Key and Value string pair as a FlatBuffers table. It is read with one vtable lookup
 * per access and built with CreateKeyValuePair or with the Start, Add and End calls.
 */
namespace DorveRo.LiteConfig
{
using FlatBuffers;

/// A generic key/value pair intended to store and provide contextual data.
public sealed class KeyValuePair : Table {
  public KeyValuePair() { }
  public static KeyValuePair GetRootAsKeyValuePair(ByteBuffer _bb) { return GetRootAsKeyValuePair(_bb, new KeyValuePair()); }
  public static KeyValuePair GetRootAsKeyValuePair(ByteBuffer _bb, KeyValuePair obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public KeyValuePair __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// Field id 0; returns null when absent. Each read decodes a new string from the buffer.
  /// </summary>
  public string Key { get { int o = __offset(4); return o != 0 ? __string(o + bb_pos) : null; } }
  public string Value { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }

  public static Offset<KeyValuePair> CreateKeyValuePair(FlatBufferBuilder builder,
      StringOffset Key = default(StringOffset),
      StringOffset Value = default(StringOffset)) {
    // Both strings must be created before StartObject, since string data cannot be written while a
    // table is open; a default offset leaves that field null.
    builder.StartObject(2);
    KeyValuePair.AddValue(builder, Value);
    KeyValuePair.AddKey(builder, Key);
    return KeyValuePair.EndKeyValuePair(builder);
  }

  public static void StartKeyValuePair(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddKey(FlatBufferBuilder builder, StringOffset KeyOffset) { builder.AddOffset(0, KeyOffset.Value, 0); }
  public static void AddValue(FlatBufferBuilder builder, StringOffset ValueOffset) { builder.AddOffset(1, ValueOffset.Value, 0); }
  public static Offset<KeyValuePair> EndKeyValuePair(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<KeyValuePair>(o);
  }
};


}

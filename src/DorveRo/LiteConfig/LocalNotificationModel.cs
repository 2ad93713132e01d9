/*
 * Holds a notification type string and a vector of short day values as a FlatBuffers table. The
 * days are stored inline instead of as offsets to child tables. Readers look each field up through
 * the vtable per call, and writers build the Days vector and the string before starting the table.
 */
namespace DorveRo.LiteConfig
{

using System;
using FlatBuffers;

/// If successful, local push notifications will be scheduled based on the criteria specified in these elements.
public sealed class LocalNotificationModel : Table {
  public LocalNotificationModel() { }
  public static LocalNotificationModel GetRootAsLocalNotificationModel(ByteBuffer _bb) { return GetRootAsLocalNotificationModel(_bb, new LocalNotificationModel()); }
  public static LocalNotificationModel GetRootAsLocalNotificationModel(ByteBuffer _bb, LocalNotificationModel obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public LocalNotificationModel __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  public string Type { get { int o = __offset(4); return o != 0 ? __string(o + bb_pos) : null; } }
  /// <summary>
  /// Days are 2-byte shorts stored inline, so element j sits at __vector(o) + j × 2; for example, j
  /// = 3 reads bytes 6 and 7 of the vector data. An unwritten vector returns 0 for any j.
  /// </summary>
  public short GetDays(int j) { int o = __offset(6); return o != 0 ? bb.GetShort(__vector(o) + j * 2) : (short)0; }
  public int DaysLength { get { int o = __offset(6); return o != 0 ? __vector_len(o) : 0; } }

  public static Offset<LocalNotificationModel> CreateLocalNotificationModel(FlatBufferBuilder builder,
      StringOffset Type = default(StringOffset),
      VectorOffset Days = default(VectorOffset)) {
    builder.StartObject(2);
    LocalNotificationModel.AddDays(builder, Days);
    LocalNotificationModel.AddType(builder, Type);
    return LocalNotificationModel.EndLocalNotificationModel(builder);
  }

  public static void StartLocalNotificationModel(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddType(FlatBufferBuilder builder, StringOffset TypeOffset) { builder.AddOffset(0, TypeOffset.Value, 0); }
  public static void AddDays(FlatBufferBuilder builder, VectorOffset DaysOffset) { builder.AddOffset(1, DaysOffset.Value, 0); }
  /// <summary>
  /// Element size and alignment are both 2. The reverse loop keeps input order, because the builder
  /// writes toward the front of its buffer.
  /// </summary>
  public static VectorOffset CreateDaysVector(FlatBufferBuilder builder, short[] data) { builder.StartVector(2, data.Length, 2); for (int i = data.Length - 1; i >= 0; i--) builder.AddShort(data[i]); return builder.EndVector(); }
  /// <summary>
  /// Then push numElems shorts with builder.AddShort, last element first, and close with
  /// builder.EndVector before StartLocalNotificationModel.
  /// </summary>
  public static void StartDaysVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(2, numElems, 2); }
  public static Offset<LocalNotificationModel> EndLocalNotificationModel(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<LocalNotificationModel>(o);
  }
};


}

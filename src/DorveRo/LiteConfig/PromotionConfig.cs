/*
 * FlatBuffers tables for promotion and video-ad config. TimedPromotion holds an id and a vector of
 * PromotionGroup tables; VideoAdConfig holds a daily cap, a grace wait and a vector of
 * VideoAdVendor tables, each with a name, priority, weight and cap. Readers are views over a
 * ByteBuffer positioned by __init, and each getter finds its field through the vtable, returning
 * the schema default when the field is absent. Writers work inside one FlatBufferBuilder: create
 * strings and vectors first, then use Start, Add and End, or the Create helper, for the table.
 */
using FlatBuffers;

namespace DorveRo.LiteConfig
{
using global::System;
using global::FlatBuffers;


public sealed class TimedPromotion : Table {
  public static TimedPromotion GetRootAsTimedPromotion(ByteBuffer _bb) { return GetRootAsTimedPromotion(_bb, new TimedPromotion()); }
  /// <summary>
  /// The root is a 4-byte offset at the buffer's position; e.g. position 0 holding 12 puts the
  /// table at byte 12. Passing obj reuses it instead of allocating a new one.
  /// </summary>
  public static TimedPromotion GetRootAsTimedPromotion(ByteBuffer _bb, TimedPromotion obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  /// <summary>
  /// Only records where the table starts; fields are read from the buffer on each access.
  /// </summary>
  public TimedPromotion __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// Field n's vtable entry is at 4 + 2n, so 4 is PromoId; a result of 0 means the field was not
  /// stored, and it reads as null.
  /// </summary>
  public string PromoId { get { int o = __offset(4); return o != 0 ? __string(o + bb_pos) : null; } }
  public PromotionGroup GetGroups(int j) { return GetGroups(new PromotionGroup(), j); }
  /// <summary>
  /// Element j is a 4-byte offset at the vector start + 4j, followed by __indirect. j isn't
  /// checked, so keep it below GroupsLength.
  /// </summary>
  public PromotionGroup GetGroups(PromotionGroup obj, int j) { int o = __offset(6); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  public int GroupsLength { get { int o = __offset(6); return o != 0 ? __vector_len(o) : 0; } }

  public static Offset<TimedPromotion> CreateTimedPromotion(FlatBufferBuilder builder,
      StringOffset PromoId = default(StringOffset),
      VectorOffset Groups = default(VectorOffset)) {
    // Two slots: 0 is PromoId, 1 is Groups.
    builder.StartObject(2);
    // Adding order only changes layout; the slot number fixes which field a value fills.
    TimedPromotion.AddGroups(builder, Groups);
    TimedPromotion.AddPromoId(builder, PromoId);
    return TimedPromotion.EndTimedPromotion(builder);
  }

  public static void StartTimedPromotion(FlatBufferBuilder builder) { builder.StartObject(2); }
  /// <summary>
  /// An offset equal to the default 0, as default(StringOffset) has, is not stored unless the
  /// builder forces defaults, so PromoId then reads back null.
  /// </summary>
  public static void AddPromoId(FlatBufferBuilder builder, StringOffset PromoIdOffset) { builder.AddOffset(0, PromoIdOffset.Value, 0); }
  public static void AddGroups(FlatBufferBuilder builder, VectorOffset GroupsOffset) { builder.AddOffset(1, GroupsOffset.Value, 0); }
  /// <summary>
  /// Offsets are added last to first because the builder writes back to front, which leaves data[0]
  /// at index 0.
  /// </summary>
  public static VectorOffset CreateGroupsVector(FlatBufferBuilder builder, Offset<PromotionGroup>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  /// <summary>
  /// After this call, add each offset in reverse order and finish with builder.EndVector.
  /// </summary>
  public static void StartGroupsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static Offset<TimedPromotion> EndTimedPromotion(FlatBufferBuilder builder) {
    // Writes the vtable for the fields added since StartObject and returns the table's offset.
    int o = builder.EndObject();
    return new Offset<TimedPromotion>(o);
  }
};



public sealed class VideoAdConfig : Table {
  public static VideoAdConfig GetRootAsVideoAdConfig(ByteBuffer _bb) { return GetRootAsVideoAdConfig(_bb, new VideoAdConfig()); }
  public static VideoAdConfig GetRootAsVideoAdConfig(ByteBuffer _bb, VideoAdConfig obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public VideoAdConfig __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// Reads 1 when absent; stored as one unsigned byte, 0 to 255.
  /// </summary>
  public byte TotalDailyCap { get { int o = __offset(4); return o != 0 ? bb.Get(o + bb_pos) : (byte)1; } }
  /// <summary>
  /// Reads 600 when absent; a signed 16-bit value, at most 32767.
  /// </summary>
  public short GraceWaitSecs { get { int o = __offset(6); return o != 0 ? bb.GetShort(o + bb_pos) : (short)600; } }
  public VideoAdVendor GetVendors(int j) { return GetVendors(new VideoAdVendor(), j); }
  public VideoAdVendor GetVendors(VideoAdVendor obj, int j) { int o = __offset(8); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  public int VendorsLength { get { int o = __offset(8); return o != 0 ? __vector_len(o) : 0; } }

  /// <summary>
  /// Defaults match the getters, so a value equal to its default is left out and still reads back
  /// the same.
  /// </summary>
  public static Offset<VideoAdConfig> CreateVideoAdConfig(FlatBufferBuilder builder,
      byte TotalDailyCap = 1,
      short GraceWaitSecs = 600,
      VectorOffset Vendors = default(VectorOffset)) {
    builder.StartObject(3);
    // Adds the 4-byte offset first, then the short, then the byte, which keeps alignment padding
    // small.
    VideoAdConfig.AddVendors(builder, Vendors);
    VideoAdConfig.AddGraceWaitSecs(builder, GraceWaitSecs);
    VideoAdConfig.AddTotalDailyCap(builder, TotalDailyCap);
    return VideoAdConfig.EndVideoAdConfig(builder);
  }

  public static void StartVideoAdConfig(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddTotalDailyCap(FlatBufferBuilder builder, byte TotalDailyCap) { builder.AddByte(0, TotalDailyCap, 1); }
  /// <summary>
  /// Slot 1 is skipped when GraceWaitSecs is 600.
  /// </summary>
  public static void AddGraceWaitSecs(FlatBufferBuilder builder, short GraceWaitSecs) { builder.AddShort(1, GraceWaitSecs, 600); }
  public static void AddVendors(FlatBufferBuilder builder, VectorOffset VendorsOffset) { builder.AddOffset(2, VendorsOffset.Value, 0); }
  public static VectorOffset CreateVendorsVector(FlatBufferBuilder builder, Offset<VideoAdVendor>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartVendorsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static Offset<VideoAdConfig> EndVideoAdConfig(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<VideoAdConfig>(o);
  }
};



public sealed class VideoAdVendor : Table {
  public static VideoAdVendor GetRootAsVideoAdVendor(ByteBuffer _bb) { return GetRootAsVideoAdVendor(_bb, new VideoAdVendor()); }
  public static VideoAdVendor GetRootAsVideoAdVendor(ByteBuffer _bb, VideoAdVendor obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public VideoAdVendor __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  public string Name { get { int o = __offset(4); return o != 0 ? __string(o + bb_pos) : null; } }
  /// <summary>
  /// Vtable entries 4, 6, 8 and 10 hold fields 0–3; Priority and Weight default to 1 and Cap to 5.
  /// </summary>
  public byte Priority { get { int o = __offset(6); return o != 0 ? bb.Get(o + bb_pos) : (byte)1; } }
  public byte Weight { get { int o = __offset(8); return o != 0 ? bb.Get(o + bb_pos) : (byte)1; } }
  public byte Cap { get { int o = __offset(10); return o != 0 ? bb.Get(o + bb_pos) : (byte)5; } }

  public static Offset<VideoAdVendor> CreateVideoAdVendor(FlatBufferBuilder builder,
      StringOffset Name = default(StringOffset),
      byte Priority = 1,
      byte Weight = 1,
      byte Cap = 5) {
    builder.StartObject(4);
    // Name's 4-byte offset goes first; the three bytes follow in any order without changing their
    // slots.
    VideoAdVendor.AddName(builder, Name);
    VideoAdVendor.AddCap(builder, Cap);
    VideoAdVendor.AddWeight(builder, Weight);
    VideoAdVendor.AddPriority(builder, Priority);
    return VideoAdVendor.EndVideoAdVendor(builder);
  }

  public static void StartVideoAdVendor(FlatBufferBuilder builder) { builder.StartObject(4); }
  public static void AddName(FlatBufferBuilder builder, StringOffset NameOffset) { builder.AddOffset(0, NameOffset.Value, 0); }
  public static void AddPriority(FlatBufferBuilder builder, byte Priority) { builder.AddByte(1, Priority, 1); }
  public static void AddWeight(FlatBufferBuilder builder, byte Weight) { builder.AddByte(2, Weight, 1); }
  public static void AddCap(FlatBufferBuilder builder, byte Cap) { builder.AddByte(3, Cap, 5); }
  public static Offset<VideoAdVendor> EndVideoAdVendor(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<VideoAdVendor>(o);
  }
};


}

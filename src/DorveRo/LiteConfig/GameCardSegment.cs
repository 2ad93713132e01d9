/*
 * Reads and writes one FlatBuffers table that holds a group id string, a vector of GameCardConfig
 * tables and three int settings. A reader is bound to a ByteBuffer and a table position by __init.
 * That position comes either from the buffer root or from an element of a parent's vector. Each
 * accessor finds its field through the table's vtable on every call. Writing uses one
 * FlatBufferBuilder: build the strings and the card vector first, then either call
 * CreateGameCardSegment or call Start, the Add methods and End.
 */
namespace DorveRo.LiteConfig
{
using FlatBuffers;

/// Groups together a collection of cards.
public sealed class GameCardSegment : Table {
  public GameCardSegment() { }
  public static GameCardSegment GetRootAsGameCardSegment(ByteBuffer _bb) { return GetRootAsGameCardSegment(_bb, new GameCardSegment()); }
  /// <summary>
  /// The root's first four bytes hold an offset measured from their own position, so adding
  /// Position gives the table start. The passed obj is re-pointed and returned rather than copied.
  /// </summary>
  public static GameCardSegment GetRootAsGameCardSegment(ByteBuffer _bb, GameCardSegment obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public GameCardSegment __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  public string GroupId { get { int o = __offset(4); return o != 0 ? __string(o + bb_pos) : null; } }
  public GameCardConfig GetGameCardList(int j) { return GetGameCardList(new GameCardConfig(), j); }
  /// <summary>
  /// __vector(o) is the first element and each element is a 4-byte relative offset, so element j
  /// sits at j × 4; __indirect follows it to the card table. Keep j below GameCardListLength.
  /// Passing a kept obj reuses one reader instead of allocating.
  /// </summary>
  public GameCardConfig GetGameCardList(GameCardConfig obj, int j) { int o = __offset(6); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  public int GameCardListLength { get { int o = __offset(6); return o != 0 ? __vector_len(o) : 0; } }
  /// <summary>
  /// Vtable offset 8 is field id 2 (4 + 2 × 2), the same slot AddPromoLevel writes. An absent field
  /// reads 0, the same as a stored 0, because AddInt skips values equal to its default.
  /// </summary>
  public int PromoLevel { get { int o = __offset(8); return o != 0 ? bb.GetInt(o + bb_pos) : (int)0; } }
  public int PromoSlot { get { int o = __offset(10); return o != 0 ? bb.GetInt(o + bb_pos) : (int)0; } }
  public int NumberPromoCards { get { int o = __offset(12); return o != 0 ? bb.GetInt(o + bb_pos) : (int)0; } }

  /// <summary>
  /// Default offsets have Value 0, which equals AddOffset's default, so those fields are left out
  /// and read back as null or length 0.
  /// </summary>
  public static Offset<GameCardSegment> CreateGameCardSegment(FlatBufferBuilder builder,
      StringOffset GroupId = default(StringOffset),
      VectorOffset GameCardList = default(VectorOffset),
      int PromoLevel = 0,
      int PromoSlot = 0,
      int NumberPromoCards = 0) {
    builder.StartObject(5);
    GameCardSegment.AddNumberPromoCards(builder, NumberPromoCards);
    GameCardSegment.AddPromoSlot(builder, PromoSlot);
    GameCardSegment.AddPromoLevel(builder, PromoLevel);
    GameCardSegment.AddGameCardList(builder, GameCardList);
    GameCardSegment.AddGroupId(builder, GroupId);
    return GameCardSegment.EndGameCardSegment(builder);
  }

  public static void StartGameCardSegment(FlatBufferBuilder builder) { builder.StartObject(5); }
  /// Unique identifier for this group
  public static void AddGroupId(FlatBufferBuilder builder, StringOffset GroupIdOffset) { builder.AddOffset(0, GroupIdOffset.Value, 0); }
  public static void AddGameCardList(FlatBufferBuilder builder, VectorOffset GameCardListOffset) { builder.AddOffset(1, GameCardListOffset.Value, 0); }
  /// <summary>
  /// The builder fills its buffer from the back, so walking data from last to first leaves the
  /// elements in input order; an empty array gives a zero-length vector. Finish this before
  /// StartGameCardSegment, because a vector cannot be written while a table is open.
  /// </summary>
  public static VectorOffset CreateGameCardListVector(FlatBufferBuilder builder, Offset<GameCardConfig>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  /// <summary>
  /// Leaves the vector open: the caller adds numElems offsets, last element first, with
  /// builder.AddOffset and then calls builder.EndVector.
  /// </summary>
  public static void StartGameCardListVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  /// When this promo card should be assigned
  public static void AddPromoLevel(FlatBufferBuilder builder, int PromoLevel) { builder.AddInt(2, PromoLevel, 0); }
  /// The index where the card should be placed in the set
  public static void AddPromoSlot(FlatBufferBuilder builder, int PromoSlot) { builder.AddInt(3, PromoSlot, 0); }
  public static void AddNumberPromoCards(FlatBufferBuilder builder, int NumberPromoCards) { builder.AddInt(4, NumberPromoCards, 0); }
  public static Offset<GameCardSegment> EndGameCardSegment(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<GameCardSegment>(o);
  }
};


}

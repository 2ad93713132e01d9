/*
 * Reads and builds the root FlatBuffers table of the configuration: a version short, two
 * VideoAdConfig tables, a coupon short, three strings and ten vectors of child tables. Reading
 * starts at GetRootAsGarvetraDataModel once GarvetraDataModelBufferHasIdentifier has checked the
 * tag. Every accessor resolves its field through the vtable on each call and returns null, 0 or
 * length 0 when the field was not written. To build, make every string, child table and vector
 * first; then call StartGarvetraDataModel, the Add methods and EndGarvetraDataModel, or
 * CreateGarvetraDataModel instead; finish with FinishGarvetraDataModelBuffer.
 */
namespace DorveRo.LiteConfig
{

using System;
using FlatBuffers;

/// <summary>
/// A reader holds only a buffer reference and a position, and the data stays in the ByteBuffer.
/// Changing those bytes changes what every reader built on them returns.
/// </summary>
public sealed class GarvetraDataModel : Table {
  public GarvetraDataModel() { }
  public static GarvetraDataModel GetRootAsGarvetraDataModel(ByteBuffer _bb) { return GetRootAsGarvetraDataModel(_bb, new GarvetraDataModel()); }
  /// <summary>
  /// Position marks the root offset. Reading the int there and adding Position gives the table
  /// start, because the root offset counts from its own location.
  /// </summary>
  public static GarvetraDataModel GetRootAsGarvetraDataModel(ByteBuffer _bb, GarvetraDataModel obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  /// <summary>
  /// Only checks the four bytes after the root offset against "SLOT"; FinishGarvetraDataModelBuffer
  /// writes that tag, and buffers finished without it fail this test.
  /// </summary>
  public static bool GarvetraDataModelBufferHasIdentifier(ByteBuffer _bb) { return Table.__has_identifier(_bb, "SLOT"); }
  /// <summary>
  /// Parent accessors also call this to re-point a reused reader at a nested table; it returns this
  /// so the call can be chained.
  /// </summary>
  public GarvetraDataModel __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// Vtable offset 4 is field id 0. __offset returns 0 when the vtable is too short or the slot is
  /// empty, and that gives the default 0.
  /// </summary>
  public short Version { get { int o = __offset(4); return o != 0 ? bb.GetShort(o + bb_pos) : (short)0; } }
  /// <summary>
  /// Allocates a new VideoAdConfig on each access; in a loop, GetAndroidAdConfig with a kept object
  /// avoids that.
  /// </summary>
  public VideoAdConfig AndroidAdConfig { get { return GetAndroidAdConfig(new VideoAdConfig()); } }
  /// <summary>
  /// The field stores a relative offset to the nested table; __indirect adds it to o + bb_pos to
  /// reach that table's absolute position, which then becomes the reader's bb_pos.
  /// </summary>
  public VideoAdConfig GetAndroidAdConfig(VideoAdConfig obj) { int o = __offset(6); return o != 0 ? obj.__init(__indirect(o + bb_pos), bb) : null; }
  public VideoAdConfig IOSAdConfig { get { return GetIOSAdConfig(new VideoAdConfig()); } }
  public VideoAdConfig GetIOSAdConfig(VideoAdConfig obj) { int o = __offset(8); return o != 0 ? obj.__init(__indirect(o + bb_pos), bb) : null; }
  public EventBlocker GetEventBlockers(int j) { return GetEventBlockers(new EventBlocker(), j); }
  /// <summary>
  /// Field id 4 sits at vtable offset 12 (4 + 2 × 4). The vector holds 4-byte offsets, so element
  /// j's offset lies at __vector(o) + j × 4; for example, j = 2 reads 8 bytes in. j must be from 0
  /// to EventBlockersLength - 1.
  /// </summary>
  public EventBlocker GetEventBlockers(EventBlocker obj, int j) { int o = __offset(12); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  /// <summary>
  /// __vector_len reads the element count stored just before the vector data. An unwritten vector
  /// reports 0, so a loop bounded by this length makes no calls.
  /// </summary>
  public int EventBlockersLength { get { int o = __offset(12); return o != 0 ? __vector_len(o) : 0; } }
  public TimedPromotion GetTimedPromotions(int j) { return GetTimedPromotions(new TimedPromotion(), j); }
  public TimedPromotion GetTimedPromotions(TimedPromotion obj, int j) { int o = __offset(14); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  public int TimedPromotionsLength { get { int o = __offset(14); return o != 0 ? __vector_len(o) : 0; } }
  public BottomBanner GetBottomBanners(int j) { return GetBottomBanners(new BottomBanner(), j); }
  public BottomBanner GetBottomBanners(BottomBanner obj, int j) { int o = __offset(16); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  public int BottomBannersLength { get { int o = __offset(16); return o != 0 ? __vector_len(o) : 0; } }
  public LowFundsBundle GetLowFundsBundles(int j) { return GetLowFundsBundles(new LowFundsBundle(), j); }
  public LowFundsBundle GetLowFundsBundles(LowFundsBundle obj, int j) { int o = __offset(18); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  public int LowFundsBundlesLength { get { int o = __offset(18); return o != 0 ? __vector_len(o) : 0; } }
  public RatingInterval GetRatingIntervals(int j) { return GetRatingIntervals(new RatingInterval(), j); }
  public RatingInterval GetRatingIntervals(RatingInterval obj, int j) { int o = __offset(20); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  public int RatingIntervalsLength { get { int o = __offset(20); return o != 0 ? __vector_len(o) : 0; } }
  public LocalNotificationModel GetLocalNotifications(int j) { return GetLocalNotifications(new LocalNotificationModel(), j); }
  public LocalNotificationModel GetLocalNotifications(LocalNotificationModel obj, int j) { int o = __offset(22); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  public int LocalNotificationsLength { get { int o = __offset(22); return o != 0 ? __vector_len(o) : 0; } }
  /// <summary>
  /// Field id 10 is read as a 2-byte short; a stored 0 and an unwritten field both give 0.
  /// </summary>
  public short CouponErrorMax { get { int o = __offset(24); return o != 0 ? bb.GetShort(o + bb_pos) : (short)0; } }
  /// <summary>
  /// Null when unwritten; each call decodes a new UTF-8 string from the buffer, so cache the result
  /// if it is read often.
  /// </summary>
  public string IOSMinVersion { get { int o = __offset(26); return o != 0 ? __string(o + bb_pos) : null; } }
  public string AndroidMinVersion { get { int o = __offset(28); return o != 0 ? __string(o + bb_pos) : null; } }
  public MegaLuckyCardConfig GetMegaLuckyGameCards(int j) { return GetMegaLuckyGameCards(new MegaLuckyCardConfig(), j); }
  public MegaLuckyCardConfig GetMegaLuckyGameCards(MegaLuckyCardConfig obj, int j) { int o = __offset(30); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  public int MegaLuckyGameCardsLength { get { int o = __offset(30); return o != 0 ? __vector_len(o) : 0; } }
  public string ContentRoot { get { int o = __offset(32); return o != 0 ? __string(o + bb_pos) : null; } }
  public GameCardSegment GetGameCardSegments(int j) { return GetGameCardSegments(new GameCardSegment(), j); }
  /// <summary>
  /// Each element points at a GameCardSegment table in the same buffer. That table's own vector
  /// points on to GameCardConfig tables, so a whole card tree is read without copying.
  /// </summary>
  public GameCardSegment GetGameCardSegments(GameCardSegment obj, int j) { int o = __offset(34); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  public int GameCardSegmentsLength { get { int o = __offset(34); return o != 0 ? __vector_len(o) : 0; } }
  public KeyValuePair GetKeyValues(int j) { return GetKeyValues(new KeyValuePair(), j); }
  /// <summary>
  /// Entries come back in stored order. No key lookup or duplicate handling happens here, so
  /// finding a key means scanning up to KeyValuesLength.
  /// </summary>
  public KeyValuePair GetKeyValues(KeyValuePair obj, int j) { int o = __offset(36); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  public int KeyValuesLength { get { int o = __offset(36); return o != 0 ? __vector_len(o) : 0; } }
  public CrossPromoCardConfig GetCrossPromoCards(int j) { return GetCrossPromoCards(new CrossPromoCardConfig(), j); }
  public CrossPromoCardConfig GetCrossPromoCards(CrossPromoCardConfig obj, int j) { int o = __offset(38); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  public int CrossPromoCardsLength { get { int o = __offset(38); return o != 0 ? __vector_len(o) : 0; } }

  /// <summary>
  /// Every argument defaults to a zero value, and the Add methods use 0 as their default. A
  /// defaulted argument therefore leaves its field out, and its accessor reports null, 0 or length
  /// 0.
  /// </summary>
  public static Offset<GarvetraDataModel> CreateGarvetraDataModel(FlatBufferBuilder builder,
      short Version = 0,
      Offset<VideoAdConfig> AndroidAdConfig = default(Offset<VideoAdConfig>),
      Offset<VideoAdConfig> iOSAdConfig = default(Offset<VideoAdConfig>),
      VectorOffset EventBlockers = default(VectorOffset),
      VectorOffset TimedPromotions = default(VectorOffset),
      VectorOffset BottomBanners = default(VectorOffset),
      VectorOffset LowFundsBundles = default(VectorOffset),
      VectorOffset RatingIntervals = default(VectorOffset),
      VectorOffset LocalNotifications = default(VectorOffset),
      short CouponErrorMax = 0,
      StringOffset iOSMinVersion = default(StringOffset),
      StringOffset AndroidMinVersion = default(StringOffset),
      VectorOffset MegaLuckyGameCards = default(VectorOffset),
      StringOffset ContentRoot = default(StringOffset),
      VectorOffset GameCardSegments = default(VectorOffset),
      VectorOffset KeyValues = default(VectorOffset),
      VectorOffset CrossPromoCards = default(VectorOffset)) {
    // 18 slots cover field ids 0 through 17. Every offset and vector passed in must already be in
    // the builder, since nothing else can be written between StartObject and EndObject.
    builder.StartObject(18);
    // The 4-byte offsets are added first and the two 2-byte shorts last, so fields of the same
    // size sit together and padding between them stays small.
    GarvetraDataModel.AddCrossPromoCards(builder, CrossPromoCards);
    GarvetraDataModel.AddKeyValues(builder, KeyValues);
    GarvetraDataModel.AddGameCardSegments(builder, GameCardSegments);
    GarvetraDataModel.AddContentRoot(builder, ContentRoot);
    GarvetraDataModel.AddMegaLuckyGameCards(builder, MegaLuckyGameCards);
    GarvetraDataModel.AddAndroidMinVersion(builder, AndroidMinVersion);
    GarvetraDataModel.AddIOSMinVersion(builder, iOSMinVersion);
    GarvetraDataModel.AddLocalNotifications(builder, LocalNotifications);
    GarvetraDataModel.AddRatingIntervals(builder, RatingIntervals);
    GarvetraDataModel.AddLowFundsBundles(builder, LowFundsBundles);
    GarvetraDataModel.AddBottomBanners(builder, BottomBanners);
    GarvetraDataModel.AddTimedPromotions(builder, TimedPromotions);
    GarvetraDataModel.AddEventBlockers(builder, EventBlockers);
    GarvetraDataModel.AddIOSAdConfig(builder, iOSAdConfig);
    GarvetraDataModel.AddAndroidAdConfig(builder, AndroidAdConfig);
    // Passing 0 here stores nothing, so a CouponErrorMax of 0 reads back the same as one never
    // set.
    GarvetraDataModel.AddCouponErrorMax(builder, CouponErrorMax);
    GarvetraDataModel.AddVersion(builder, Version);
    return GarvetraDataModel.EndGarvetraDataModel(builder);
  }

  /// <summary>
  /// Use with the Add methods when fields are set one at a time. The same rule holds: build
  /// children before this call, and call EndGarvetraDataModel after the last Add.
  /// </summary>
  public static void StartGarvetraDataModel(FlatBufferBuilder builder) { builder.StartObject(18); }
  /// Used for migrating a client to a new version of the configuration. 
  public static void AddVersion(FlatBufferBuilder builder, short Version) { builder.AddShort(0, Version, 0); }
  /// <summary>
  /// Vtable slot 1, which GetAndroidAdConfig reads at __offset(6). An Offset whose Value is 0
  /// matches the default and is dropped.
  /// </summary>
  public static void AddAndroidAdConfig(FlatBufferBuilder builder, Offset<VideoAdConfig> AndroidAdConfigOffset) { builder.AddOffset(1, AndroidAdConfigOffset.Value, 0); }
  public static void AddIOSAdConfig(FlatBufferBuilder builder, Offset<VideoAdConfig> iOSAdConfigOffset) { builder.AddOffset(2, iOSAdConfigOffset.Value, 0); }
  /// <summary>
  /// The index passed here must match the reader's vtable offset: id 4 pairs with __offset(12),
  /// since offset = 4 + 2 × id.
  /// </summary>
  public static void AddEventBlockers(FlatBufferBuilder builder, VectorOffset EventBlockersOffset) { builder.AddOffset(4, EventBlockersOffset.Value, 0); }
  /// <summary>
  /// Offsets are added from last to first because the builder grows toward the front, so the
  /// finished vector lists data in its original order. Each element must be an EventBlocker already
  /// ended, and the vector must be complete before StartGarvetraDataModel.
  /// </summary>
  public static VectorOffset CreateEventBlockersVector(FlatBufferBuilder builder, Offset<EventBlocker>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  /// <summary>
  /// Leaves the vector open: add numElems offsets in reverse with builder.AddOffset, then call
  /// builder.EndVector to get the VectorOffset.
  /// </summary>
  public static void StartEventBlockersVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddTimedPromotions(FlatBufferBuilder builder, VectorOffset TimedPromotionsOffset) { builder.AddOffset(5, TimedPromotionsOffset.Value, 0); }
  public static VectorOffset CreateTimedPromotionsVector(FlatBufferBuilder builder, Offset<TimedPromotion>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartTimedPromotionsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddBottomBanners(FlatBufferBuilder builder, VectorOffset BottomBannersOffset) { builder.AddOffset(6, BottomBannersOffset.Value, 0); }
  public static VectorOffset CreateBottomBannersVector(FlatBufferBuilder builder, Offset<BottomBanner>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartBottomBannersVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddLowFundsBundles(FlatBufferBuilder builder, VectorOffset LowFundsBundlesOffset) { builder.AddOffset(7, LowFundsBundlesOffset.Value, 0); }
  public static VectorOffset CreateLowFundsBundlesVector(FlatBufferBuilder builder, Offset<LowFundsBundle>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartLowFundsBundlesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddRatingIntervals(FlatBufferBuilder builder, VectorOffset RatingIntervalsOffset) { builder.AddOffset(8, RatingIntervalsOffset.Value, 0); }
  public static VectorOffset CreateRatingIntervalsVector(FlatBufferBuilder builder, Offset<RatingInterval>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartRatingIntervalsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddLocalNotifications(FlatBufferBuilder builder, VectorOffset LocalNotificationsOffset) { builder.AddOffset(9, LocalNotificationsOffset.Value, 0); }
  public static VectorOffset CreateLocalNotificationsVector(FlatBufferBuilder builder, Offset<LocalNotificationModel>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartLocalNotificationsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  /// <summary>
  /// Field id 10 maps to __offset(24), which CouponErrorMax reads as a short.
  /// </summary>
  public static void AddCouponErrorMax(FlatBufferBuilder builder, short CouponErrorMax) { builder.AddShort(10, CouponErrorMax, 0); }
  /// <summary>
  /// The StringOffset must come from a string written to this builder before the table was started;
  /// a default offset leaves IOSMinVersion null.
  /// </summary>
  public static void AddIOSMinVersion(FlatBufferBuilder builder, StringOffset iOSMinVersionOffset) { builder.AddOffset(11, iOSMinVersionOffset.Value, 0); }
  public static void AddAndroidMinVersion(FlatBufferBuilder builder, StringOffset AndroidMinVersionOffset) { builder.AddOffset(12, AndroidMinVersionOffset.Value, 0); }
  public static void AddMegaLuckyGameCards(FlatBufferBuilder builder, VectorOffset MegaLuckyGameCardsOffset) { builder.AddOffset(13, MegaLuckyGameCardsOffset.Value, 0); }
  public static VectorOffset CreateMegaLuckyGameCardsVector(FlatBufferBuilder builder, Offset<MegaLuckyCardConfig>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartMegaLuckyGameCardsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddContentRoot(FlatBufferBuilder builder, StringOffset ContentRootOffset) { builder.AddOffset(14, ContentRootOffset.Value, 0); }
  public static void AddGameCardSegments(FlatBufferBuilder builder, VectorOffset GameCardSegmentsOffset) { builder.AddOffset(15, GameCardSegmentsOffset.Value, 0); }
  /// <summary>
  /// Same reverse fill as the other vectors. Each GameCardSegment in data must already be closed
  /// with EndGameCardSegment.
  /// </summary>
  public static VectorOffset CreateGameCardSegmentsVector(FlatBufferBuilder builder, Offset<GameCardSegment>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartGameCardSegmentsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddKeyValues(FlatBufferBuilder builder, VectorOffset KeyValuesOffset) { builder.AddOffset(16, KeyValuesOffset.Value, 0); }
  /// <summary>
  /// Pairs are stored in the order given, with no sorting and no merging of repeated keys.
  /// </summary>
  public static VectorOffset CreateKeyValuesVector(FlatBufferBuilder builder, Offset<KeyValuePair>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartKeyValuesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddCrossPromoCards(FlatBufferBuilder builder, VectorOffset CrossPromoCardsOffset) { builder.AddOffset(17, CrossPromoCardsOffset.Value, 0); }
  /// <summary>
  /// Field id 17 is the last slot counted by StartObject(18); a higher id would fall outside the
  /// vtable.
  /// </summary>
  public static VectorOffset CreateCrossPromoCardsVector(FlatBufferBuilder builder, Offset<CrossPromoCardConfig>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartCrossPromoCardsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static Offset<GarvetraDataModel> EndGarvetraDataModel(FlatBufferBuilder builder) {
    // Closes the table opened by StartGarvetraDataModel or CreateGarvetraDataModel and writes its
    // vtable.
    int o = builder.EndObject();
    // Only makes the table; FinishGarvetraDataModelBuffer still has to run before
    // GarvetraDataModelBufferHasIdentifier will accept the bytes.
    return new Offset<GarvetraDataModel>(o);
  }
  /// <summary>
  /// Writes the root offset and then the four tag bytes. Call it once, after every table is ended;
  /// the finished bytes are then ready for GetRootAsGarvetraDataModel.
  /// </summary>
  public static void FinishGarvetraDataModelBuffer(FlatBufferBuilder builder, Offset<GarvetraDataModel> offset) { builder.Finish(offset.Value, "SLOT"); }
};


}

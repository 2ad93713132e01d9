using System;
using FlatBuffers;
using DorveRo.LiteConfig;

/// <summary>
/// Bridges the generic <see cref="LiteConfigManager"/> for configuration fetching and the game-specific data model implementation.
/// </summary>
public class LiteConfigAdapter : IDeserializer
{
	public event Action<GarvetraDataModel> OnConfigInit;
	public static LiteConfigAdapter Instance = new LiteConfigAdapter();

	public GarvetraDataModel DataModel { get; private set; }
	public string ContentUrl { get; private set; }

	/// <summary>
	/// Begins fetching and monitoring for configuration changes.
	/// </summary>
	/// <param name="versionUrl">The location to retrieve the configuration's version from. </param>
	/// <param name="configUrlTemplate">A format string that will resolve to the appropriate <see cref="GarvetraDataModel"/> configuration's location. 
	/// Use {0} to indicate the platform's target environment.</param>
	/// <param name="contentUrl">The location of the game's content.</param>
	/// <param name="updateInterval">How often to check for configuration changes.</param>
	public void Initialize(string versionUrl, string configUrlTemplate, string contentUrl, TimeSpan updateInterval)
	{
		// Set before loading starts, so ContentUrl is ready even before the first configuration
		// arrives.
		ContentUrl = contentUrl;
		ILiteConfig config = Singleton<ILiteConfig, LiteConfigManager>.Instance;
		// The callback runs on every config delivered, replacing DataModel and raising
		// OnConfigInit each time.
		config.LoadConfig<GarvetraDataModel>(versionUrl, configUrlTemplate, updateInterval, this, dataModel =>
		{
			this.DataModel = dataModel;
			
			foreach(MegaLuckyCardConfig cards in dataModel.MegaLuckyCards())
			{
				PSLog.Log(cards.GameId + ": cost " + cards.TicketCost, false, false);
			}
			
			PSLog.Log(dataModel.ContentRoot, false, false);
			
			// The null check means nothing is raised when there are no subscribers.
			if (OnConfigInit != null)
				OnConfigInit(DataModel);
		});
	}

	/// <summary>
	/// Defines the known means of translating raw bytes into a specific model type.
	/// </summary>
	/// <param name="configData">The binary data of the incoming configuration.</param>
	/// <typeparam name="T">The type to translate the incoming data into.</typeparam>
	public T Deserialize<T>(byte[] configData)
	{
		ByteBuffer bytes = new ByteBuffer(configData);
		// Bytes without the "SLOT" tag are rejected before any field is read.
		if (!GarvetraDataModel.GarvetraDataModelBufferHasIdentifier(bytes))
		{
			throw new Exception("Invalid configuration data - expected identifier");
		}

		object model = GarvetraDataModel.GetRootAsGarvetraDataModel(bytes);
		// The model is typed as object so it can be cast to T; a T that is not GarvetraDataModel
		// throws InvalidCastException.
		return (T) model;
	}
}

using UnityEngine;

/// <summary>
/// Serves as a base class for different GameManager subsets;
/// e.g., GameManagerMPG, GameManagerSQP, or GameManagerMDP.
/// handles unlockables for game cards 
/// </summary>
public abstract class GameManagerBase: Manager
{
    /// <summary>
    /// This is a single shared slot; GameManager.GetInstance resolves through the same field.
    /// </summary>
    protected static GameManagerBase instance;
    protected IGameModelsMetaData metaData;
    /// <summary>
    /// GetSpinWinningLevel divides by this value, so it must be set to a non-zero amount before a
    /// wager-based call.
    /// </summary>
    protected long lastWageredAmount = 0;
    protected long lastBonusGameWinnings = 0;

    /// <summary>
    /// The string name of the game, (set programmatically once the game scene loads).
    /// </summary>
    public string GameID;

    /// <summary>
    /// Starts as null until other code assigns it.
    /// </summary>
    public string PreviousGameID;

    public virtual string GetGameName()
    {
        return GameID;
    }

	public static GameManagerBase GetInstance()
	{
		return GetInstance<GameManagerBase>(ref instance);
	}

    // Accessors to metaData for the game settings
    public virtual IGameModelsMetaData GetMetaData()
    {
        return metaData;
    }

    public virtual void SetMetaData(IGameModelsMetaData newMetaData)
    {
        metaData = newMetaData;
    }

    public virtual bool IsAnyUnlockAtLevel(int level)
    {
        return false;
    }

    // Can be overriden in subsystems; the base now evaluates to false
    public virtual bool IsGameUnlockedAtLevel(int level)
    {
        return false;
    }

    public virtual string GetGameUnlockedAtLevel(int level)
    {
        return null;
    }
	
    // Can be overriden in subsystems; the base now evaluates to false
	public virtual bool IsStripUnlocked()
    {
        return false;
    }

    public virtual bool IsStripUnlockedAtLevel(int level)
    {
        return false;
    }

    public virtual long GetLastWageredAmount()
    {
        return lastWageredAmount;
    }

    public virtual void SetLastWageredAmount(long lastWageredAmount)
    {
        this.lastWageredAmount = lastWageredAmount;
    }

    public virtual long GetLastBonusGameWinnings()
    {
        return lastBonusGameWinnings;
    }

    public virtual void SetLastBonusGameWinnings(long newLastBonusGameWinnings)
    {
        this.lastBonusGameWinnings = newLastBonusGameWinnings;
    }
}

using UnityEngine;
using System.Linq;

/// <summary>
/// Base class that all manager classes inherit from.  These manager classes should be singletons and 
/// should only be accessed from slot machine classes through SlotMachine.cs as the SlotMachine
/// classes are booted by the SlotManager and are only active as long as the slot is active.
/// </summary>
public abstract class Manager : MonoBehaviour
{
	/// <summary>
	/// The parent GameObject for manager container classes
	/// </summary>
	static string CONTAINER_NAME = "Managers";

	/// <summary>
	/// Gets the parent container of the GameObject (named CONTAINER_NAME)
	/// </summary>
	/// <returns>The managers container.</returns>
	private static GameObject GetManagersContainer()
	{
		// There is already a game object that the managers should be parented under if it exists
		GameObject containerGO = UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects().FirstOrDefault(x => x.name == CONTAINER_NAME);
		// Logged as an error but recovered from, so callers always get a container back.
		if (containerGO == null)
		{
			PSLog.LogError("Manager.GetManagersContainer: containerGO was null! This should never happen!");
			// ...but if not, dynamically add one at the root scene level for all of the manager GameObjects to be parented to
			containerGO = GameObjectUtils.AddNewChild(null, CONTAINER_NAME);
		}

		return containerGO;
	}

	/// <summary>
	/// Searches the GameObject container hierarchy for an instance of the TOverrideManager manager type.  If none is found,
	/// a new one is created.
	/// </summary>
	/// <returns>The instance.</returns>
	/// <param name="instance">Instance.</param>
	/// <param name="managersContainerGO">
	/// The parent GameObject container, which should always be the GameObject with the CONTAINER_NAME defined above.
	/// Passing this in as a parameter saves on a container search for each Manager instance request.
	/// </param>
	/// <typeparam name="TOverrideManager">The top level Manager derived class that the manager should be of.</typeparam>
	/// <typeparam name="TBaseManager">The second level Manager derived class that the manager should be of.</typeparam>
	private static TOverrideManager GetInstance<TOverrideManager, TBaseManager>(GameObject managersContainerGO, 
		ref TBaseManager instance) where TOverrideManager : TBaseManager where TBaseManager : Manager
	{
		// Lookup and Initialize run only while the cached reference is null; later calls return it
		// directly.
		if (instance == null)
		{
			// The base type's name is used for the child object, so an override and its base share
			// one slot.
			string instanceTypeName = typeof(TBaseManager).Name;

			// Search the in scene hierarchy to see if manager has already been added.
			// It can be in the scene if it is being shared between slots, like AnimationManager.
			instance = managersContainerGO.GetComponent<TBaseManager>();

			// A manager may sit either on the container itself or on a child named after the base
			// type.
			if (instance == null)
			{
				var managerGO = GameObjectUtils.GetChild(managersContainerGO, instanceTypeName);
				if (managerGO != null)
				{
					instance = managerGO.GetComponent<TBaseManager>();
				}
			}

			// If it is not in the scene, add it and initialize it.
			if (instance == null)
			{
					// Creates the override type, so a subclass replaces the base manager when
					// first requested.
					GameObject newInstanceGO = GameObjectUtils.AddNewChild(managersContainerGO, instanceTypeName);
					instance = newInstanceGO.AddComponent<TOverrideManager>();
			}

			// Initialize runs on found instances too, once per empty cache reference, so it should
			// tolerate repeat calls.
			if (instance)
			{
				instance.Initialize();
			}			
		}


		// Throws InvalidCastException if an existing instance is a base manager rather than
		// TOverrideManager.
		return (TOverrideManager)instance;
	}

	/// <summary>
	/// Overrideable method to do any class initialization
	/// </summary>
	protected virtual void Initialize() {}

	/// <summary>
	/// Searches the GameObject container hierarchy for an instance of the TOverrideManager manager type.  If none is found,
	/// a new one is created.  This can be used by SlotMachine classes that have their own derived Manager classes.
	/// </summary>
	/// <returns>The instance.</returns>
	/// <param name="instance">Instance.</param>
	/// <typeparam name="TOverrideManager">The top level Manager derived class that the manager should be of.</typeparam>
	/// <typeparam name="TBaseManager">The second level Manager derived class that the manager should be of.</typeparam>
	public static TOverrideManager GetInstance<TOverrideManager, TBaseManager>(
		ref TBaseManager instance) where TOverrideManager : TBaseManager where TBaseManager : Manager
	{
		// Get the container and then get the manager of type TOverrideManager/TBaseManager
		GameObject managersContainerGO = GetManagersContainer();
		// Looks up the container on each call; the overload taking it avoids repeat searches.
		return GetInstance<TOverrideManager, TBaseManager>(managersContainerGO, ref instance);
	}

	/// <summary>
	/// Searches the GameObject container hierarchy for an instance of the TManager manager type.  If none is found,
	/// a new one is created.  This should be the most common use for GetInstance calls by SlotMachines.
	/// </summary>
	/// <returns>The instance.</returns>
	/// <param name="instance">Instance.</param>
	/// <typeparam name="TManager">The top level Manager derived class that the manager should be of.</typeparam>
	public static TManager GetInstance<TManager>(ref TManager instance) where TManager : Manager
	{
		var managersContainerGO = GetManagersContainer();
		// Same type for both parameters, so the cast in the lookup always succeeds.
		return GetInstance<TManager, TManager>(managersContainerGO, ref instance);
	}
}

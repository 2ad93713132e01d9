/*
 * Lays out card objects in a grid under a Slider's UI transform and reuses a small pool of them,
 * so this class never instantiates more than twelve cards however many data entries there are. A
 * subclass supplies the counts and sizes through the protected setters in SetupLayoutConfig,
 * supplies card data in SetupDisplayObjectConfig, and draws each card in DecorateIndex.
 * coBuildSlider runs from Awake or ReloadSliderArea. It destroys the old objects, sizes the slider
 * bounds from the content dimensions, loads and caches prefabs by bundle and asset path, and
 * instantiates the first cards. As the slider moves, HandleCardRecycling moves cards that leave
 * the collider's screen area to the other end of m_objectList and redecorates them for the next or
 * previous data index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class GameObjectSliderArea : MonoBehaviour
{
	/// <summary>
	/// When false, Awake only turns sliding off, and nothing is built until ReloadSliderArea is
	/// called.
	/// </summary>
	[SerializeField] private bool m_isBuiltOnAwake = true;
	/// <summary>
	/// If this is left unassigned, Awake looks for a child named "Slider".
	/// </summary>
	[SerializeField] private Slider m_slider;
	/// <summary>
	/// Applied recursively to the slider's UI transform once every card has been created.
	/// </summary>
	[SerializeField] private int m_createdObjectLayer;

	/// <summary>
	/// Pool size: the build creates at most this many objects, and recycling reuses them instead of
	/// creating more.
	/// </summary>
	private const int const_MIN_NUM_OBJS_FOR_RECYCLE = 12;

	/// <summary>
	/// Number of cards across the axis that does not scroll (rows when horizontal, columns when
	/// vertical). Any value other than 1 is used as a divisor.
	/// </summary>
	private int m_numObjectsInStaticDirection = 1;
	private int m_columnWidth;
	private int m_rowHeight;
	private int m_numObjectDataEntries;

	/// <summary>
	/// Keyed by data index. A non-null BundleName or AssetPath here overrides the default card data
	/// for that index.
	/// </summary>
	private Dictionary<int, SliderAreaGameObjectData> m_specificCardData = new Dictionary<int, SliderAreaGameObjectData>();
	/// <summary>
	/// Pooled cards in display order: First holds the card for m_lowestRecycleDataIndex and Last
	/// holds the card for m_highestRecycleDataIndex.
	/// </summary>
	private LinkedList<GameObject> m_objectList = new LinkedList<GameObject>();
	private SliderAreaGameObjectData m_defaultCardData;
	private Vector3 m_sliderOriginalPos;
	
	/// <summary>
	/// While scrolling, this window can run below 0 or past the last entry; cards outside the data
	/// range are deactivated rather than removed.
	/// </summary>
	private int m_lowestRecycleDataIndex;
	private int m_highestRecycleDataIndex = (const_MIN_NUM_OBJS_FOR_RECYCLE - 1);

	protected bool IsBuiltOnAwake
	{
		set
		{
			m_isBuiltOnAwake = value;
		}
	}

	protected int ColumnWidth
	{
		set
		{
			m_columnWidth = value;
		}
	}
	protected int RowHeight
	{
		set
		{
			m_rowHeight = value;
		}
	}
	protected int NumObjectDataEntries
	{
		get
		{
			return m_numObjectDataEntries;
		}
		set
		{
			m_numObjectDataEntries = value;
		}
	}
	protected int NumObjectsInStaticDirection
	{
		set
		{
			m_numObjectsInStaticDirection = value;
		}
	}
	protected SliderAreaGameObjectData DefaultCardData
	{
		set
		{
			m_defaultCardData = value;
		}
	}
	protected Dictionary<int, SliderAreaGameObjectData> SpecificCardData
	{
		set
		{
			m_specificCardData = value;
		}
	}

	/// <summary>
	/// Screen-space render bounds of the first created card; its extents stand in for every card's
	/// half-size in the recycling tests.
	/// </summary>
	private Bounds m_objScreenBounds = new Bounds();
	
	/// <summary>
	/// Keyed "bundle:assetPath". DestroyAllObjects does not clear it, so a rebuild reuses prefabs
	/// that were already loaded.
	/// </summary>
	private Dictionary<string, GameObject> m_cachedCardPrefabDict = new Dictionary<string, GameObject>();
	
	/// <summary>
	/// Kept so that ReloadSliderArea can stop a build that is still running before it starts
	/// another.
	/// </summary>
	private Coroutine m_buildCoroutine;
	
	
	protected virtual void Awake()
	{
		// The lookup runs only when the inspector left the field empty; if it still fails, the
		// error is logged and the next line dereferences the slider anyway.
		if (null == m_slider)
		{
			GameObject sliderObj = GameObjectUtils.GetChildGameObjectByName(gameObject, "Slider");
			if (null != sliderObj)
			{
				m_slider = sliderObj.GetComponent<Slider>();
			}
			
			if (null == m_slider)
			{
				PSLog.LogError(this, "No Slider found on this SliderArea named: \"" + name + "\".");
			}
		}
		// Saved so coBuildSlider can put the slider back here after ResetUIPosToStart.
		m_sliderOriginalPos = m_slider.transform.localPosition;
		
		// In this base class only the moving event does any work; it drives card recycling.
		m_slider.notDraggingEvent += OnSliderNotDragging;
		m_slider.draggingEvent += OnSliderDragging;
		m_slider.endDragEvent += OnSliderEndDrag;
		m_slider.OnSliderMovingEvent += OnSliderMovingHandler;
		
		if (m_isBuiltOnAwake)
		{
			m_buildCoroutine = StartCoroutine(coBuildSlider());
		}
		else
		{
			SetSliderEnabled(false);
		}
	}

	public void ReloadSliderArea()
	{
		if (null != m_buildCoroutine)
		{
			// Without this, an interrupted build and the new build would both append cards to
			// m_objectList.
			StopCoroutine(m_buildCoroutine);
		}
		m_buildCoroutine = StartCoroutine(coBuildSlider());
	}	

	private IEnumerator coBuildSlider()
	{
		// Sliding stays off while cards load and is turned back on at the end only if the content
		// overflows the collider.
		SetSliderEnabled(false);

		DestroyAllObjects();
		
		// The layout config must be set before GetContentDimensions, and the card data before any
		// prefab lookup.
		SetupLayoutConfig();	// from child
		SetupDisplayObjectConfig(); // from child
		
		//setup our slider
		Vector2 contentDimensions = GetContentDimensions();
		
		CheckSliderOnlyEnabledInOneDir();
		
		if (m_slider.horizontalEnabled)
		{ //horizontal "Normal" per Visual Designer drawings.
			// If the content fits inside the collider's full width (twice its extents), the bounds
			// are zeroed. Otherwise the overflow is passed: content 1000x300 with collider extents
			// 400x150 gives 200 and 0.
			if (contentDimensions.x <= (m_slider.SliderCollider.bounds.extents.x * 2.0f))
			{
				m_slider.SetUIAnchorPosition(new Vector3 (0.0f, 0.0f, 0.0f));
				
				m_slider.SetUIBounds(0.0f,
				                     0.0f,
				                     0.0f,
				                     0.0f
				                     );			
			}
			else
			{
				m_slider.SetUIAnchorPosition(new Vector3 (0.0f, 0.0f, 0.0f));
				
				m_slider.SetUIBounds(0.0f, 
				                     0.0f, 
				                     contentDimensions.x - (m_slider.SliderCollider.bounds.extents.x * 2.0f), 
				                     contentDimensions.y - (m_slider.SliderCollider.bounds.extents.y * 2.0f)
				                     );			
			}
		}
		else //vertical
		{
			if (contentDimensions.y <= (m_slider.SliderCollider.bounds.extents.y * 2.0f))
			{
				m_slider.SetUIAnchorPosition(new Vector3 (0.0f, 0.0f, 0.0f));
				
				m_slider.SetUIBounds(0.0f,
				                     0.0f,
				                     0.0f,
				                     0.0f
				                     );			
			}
			else
			{
				m_slider.SetUIAnchorPosition(new Vector3 (0.0f, 0.0f, 0.0f));
				
				m_slider.SetUIBounds(0.0f, 
				                     0.0f, 
				                     contentDimensions.x - (m_slider.SliderCollider.bounds.extents.x * 2.0f), 
				                     contentDimensions.y - (m_slider.SliderCollider.bounds.extents.y * 2.0f)
				                     );
			}
		}
		//put the slider back in start position
		m_slider.ResetUIPosToStart();
		//Restore this to its original value (loss of precision in floats?)
		m_slider.transform.localPosition = m_sliderOriginalPos;
		
		// With 30 entries, 12 cards are made and the window is 0..11. With 5 entries, the window
		// is 0..4. With 0 entries, no cards are made and the window is 0..-1.
		int numObjectsToCreate = Mathf.Min(m_numObjectDataEntries, const_MIN_NUM_OBJS_FOR_RECYCLE);
		
		m_lowestRecycleDataIndex = 0;
		m_highestRecycleDataIndex = numObjectsToCreate - 1;
		for (int index = 0; index < numObjectsToCreate; ++index) 
		{
			// On a cache miss, the load coroutine's callback stores the result under the key, and
			// the cache is read again. A null load stays null and the index is logged and skipped.
			GameObject objPrefab = TryGetCachedCardPrefabForIndex(index);
			if (null == objPrefab)
			{
				// cache is empty for this card; need to go get it from the asset bundle and store it in the cache
				yield return StartCoroutine(
					GetCardPrefabForIndex(
						index, 
						(loadedObj) =>
						{
							// The key is bundle and asset path, so other indices that share a
							// prefab hit the cache instead of loading again.
							m_cachedCardPrefabDict[GetCachedPrefabKeyForIndex(index)] = loadedObj;
						})
				);
				
				// retrieve the now cached prefab for instantiation
				objPrefab = TryGetCachedCardPrefabForIndex(index);
			}
			
			if (null != objPrefab)
			{
				GameObject newObj = GameObject.Instantiate(objPrefab) as GameObject;
				// Parenting under the slider's UI transform makes the card move with the slider.
				// Its local position comes from the grid layout.
				newObj.transform.parent = m_slider.GetUITransform();
				newObj.transform.localPosition = GetPositionForIndex(index);
				
				// Appending in index order keeps the list aligned with the recycle window.
				m_objectList.AddLast(newObj);
				
				DecorateIndex(index, newObj);
			}
			else
			{
				PSLog.LogError(this, "Can't get prefab for index: " + index);
			}

			// yield after every 10 cards loaded, so we stall out for any slow/problem cards
			if (0 == (index % 10))
			{
				yield return null;
			}
		}
		
		CameraUtils.SetLayerRecursively(m_slider.GetUITransform().gameObject, m_createdObjectLayer);
		
		//Do we need the slider?
		if (numObjectsToCreate > 0)
		{
			// Only the first card is measured; every card is assumed to be the same size.
			m_objScreenBounds = GameObjectUtils.GetObjectScreenRenderBounds(m_objectList.First.Value);		
			
			// This repeats the fit test used for the bounds: sliding is enabled only when the
			// content is longer than the collider along the scroll axis.
			if (m_slider.horizontalEnabled)
			{ //horizontal "Normal" per Visual Designer drawings.
				if (contentDimensions.x <= (m_slider.SliderCollider.bounds.extents.x * 2.0f))
				{
					SetSliderEnabled(false);
				}
				else
				{
					SetSliderEnabled(true);
				}
			}
			else
			{
				if (contentDimensions.y <= (m_slider.SliderCollider.bounds.extents.y * 2.0f))
				{
					SetSliderEnabled(false);
				}
				else
				{
					SetSliderEnabled(true);
				}
			}
		}
		else
		{
			SetSliderEnabled(false);
		}
	}
	
	/// <summary>
	/// Example: horizontal with 3 rows, 10 entries, column width 200 and row height 100. Columns =
	/// 10/3 = 3, plus 1 for the remainder, which is 4, so the result is x = 800, y = 300.
	/// </summary>
	private Vector2 GetContentDimensions()
	{
		Vector2 contentDimensions = new Vector2();
		
		CheckSliderOnlyEnabledInOneDir();
		
		if (m_slider.horizontalEnabled) //horz
		{
			contentDimensions.y = m_numObjectsInStaticDirection * m_rowHeight; //height of one row.
			
			if (m_numObjectsInStaticDirection == 1)
			{
				contentDimensions.x = m_numObjectDataEntries * m_columnWidth;	
			}
			else //multiple y (vertical) rows
			{
				int width = m_numObjectDataEntries / m_numObjectsInStaticDirection;
				width = ((m_numObjectDataEntries % m_numObjectsInStaticDirection) == 0) ? width : width + 1;
				
				contentDimensions.x = width * m_columnWidth;
			}
			
		}
		else //same but for vertical slider
		{
			contentDimensions.x = m_numObjectsInStaticDirection * m_columnWidth;
			
			if (m_numObjectsInStaticDirection == 1)
			{
				contentDimensions.y = m_numObjectDataEntries * m_rowHeight;
			}
			else
			{
				int height = m_numObjectDataEntries / m_numObjectsInStaticDirection;
				height = ((m_numObjectDataEntries % m_numObjectsInStaticDirection) == 0) ? height : height + 1;
				
				contentDimensions.y = height * m_rowHeight;
			}			
		}
		
		return contentDimensions;
	}
	
	protected void SetSliderEnabled(bool isEnabled)
	{
		m_slider.SetSlideable(isEnabled);
	}	
	
	/// <summary>
	/// Destroys only the instances; the prefab cache is left intact.
	/// </summary>
	protected void DestroyAllObjects()
	{
		foreach (GameObject obj in m_objectList)
		{
			GameObject.Destroy(obj.gameObject);
		}
		
		m_objectList.Clear();
	}

	/// <summary>
	/// The base values give zero-sized content and no cards. Overrides set real values through the
	/// protected setters.
	/// </summary>
	protected virtual void SetupLayoutConfig()
	{
		m_numObjectDataEntries = 0;
		m_columnWidth = 0;
		m_rowHeight = 0;
		m_numObjectsInStaticDirection = 1;
	}
	
	////Card management below here
	private string GetCachedPrefabKeyForIndex(int index)
	{
		string cardBundleName = GetBundleNameForIndex(index);
		string cardAssetPath = GetAssetPathForIndex(index);
		
		if ((null != cardBundleName) && (null != cardAssetPath))
		{
			return cardBundleName + ":" + cardAssetPath;
		}
		else
		{
			PSLog.LogError(this, "Card configuration for index[" + index + "] missing bundleName[" + cardBundleName + "] or assetPath[" + cardAssetPath + "]");
			return null;
		}
	}
	
	private GameObject TryGetCachedCardPrefab(string cacheKey)
	{
		if (m_cachedCardPrefabDict.ContainsKey(cacheKey))
		{
			return (m_cachedCardPrefabDict[cacheKey]);
		}
		else
		{
			return (null);
		}
	}
	
	/// <summary>
	/// Checks the config first so that a missing bundle or path is logged and answered with null
	/// before any cache lookup.
	/// </summary>
	private GameObject TryGetCachedCardPrefabForIndex(int index)
	{
		string cardBundleName = GetBundleNameForIndex(index);
		string cardAssetPath = GetAssetPathForIndex(index);
		
		if ((null != cardBundleName) && (null != cardAssetPath))
		{
			return TryGetCachedCardPrefab(GetCachedPrefabKeyForIndex(index));
		}
		else
		{
			PSLog.LogError(this, "Card configuration for index[" + index + "] missing bundleName[" + cardBundleName + "] or assetPath[" + cardAssetPath + "]");
			return null;
		}
	}
	
	/// <summary>
	/// Loads through AssetBundleManager. When the config is missing, it calls the callback with
	/// null instead of loading.
	/// </summary>
	protected virtual IEnumerator GetCardPrefabForIndex(int index, AssetBundleManager.AssetLoadedCallback<GameObject> callback)
	{
		string cardBundleName = GetBundleNameForIndex(index);
		string cardAssetPath = GetAssetPathForIndex(index);

		if ((null != cardBundleName) && (null != cardAssetPath))
		{
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(	cardBundleName,
			                                                    			cardAssetPath,
			                                                    			callback);
		}
		else
		{
			PSLog.LogError(this, "Card configuration for index[" + index + "] missing bundleName[" + cardBundleName + "] or assetPath[" + cardAssetPath + "]");
			callback(null);
		}
	}
	
	/// <summary>
	/// Starts from the default data's bundle name, and a non-null specific entry for the index
	/// overrides it. Returns null if neither has one.
	/// </summary>
	private string GetBundleNameForIndex(int index)
	{
		string menuCardBundleName = null;
		
		if ((m_defaultCardData != null) && (m_defaultCardData.BundleName != null))
		{
			menuCardBundleName = m_defaultCardData.BundleName;
		}
		if (m_specificCardData.ContainsKey(index))
		{
			SliderAreaGameObjectData specificCardData = m_specificCardData[index];
			if (specificCardData.BundleName != null)
			{
				menuCardBundleName = specificCardData.BundleName;
			}
		}
		
		return menuCardBundleName;
	}
	
	private string GetAssetPathForIndex(int index)
	{
		string menuCardAssetPath = null;
		
		if ((m_defaultCardData != null) && (m_defaultCardData.AssetPath != null))
		{
			menuCardAssetPath = m_defaultCardData.AssetPath;
		}
		if (m_specificCardData.ContainsKey(index))
		{
			SliderAreaGameObjectData specificCardData = m_specificCardData[index];	
			if (specificCardData.AssetPath != null)
			{
				menuCardAssetPath = specificCardData.AssetPath;
			}
		}
		
		return menuCardAssetPath;
	}
	
	//Check that only one of horz or vert slider is enabled.  
	private void CheckSliderOnlyEnabledInOneDir()
	{ //Developer error to set these both to slide.
		if (m_slider.horizontalEnabled && m_slider.verticalEnabled)
		{ 
			PSLog.LogError(this, "Both verticalEnabled and horizontalEnabled are set, GameObjectSliderArea supports only one of these at a time!  Defaulting to horizontal scrolling.");
			m_slider.verticalEnabled = false;
		}
	}
	
	//This entry allows the various anchor points to be used for each object.  
	private NinePointAnchor.Location GetObjectPositionLocationForIndex(int index)
	{
		if (m_specificCardData.ContainsKey(index))
		{	//if specific, use it
			return m_specificCardData[index].ObjectPositionLocation;
		}
		
		//non specific, use default
		return m_defaultCardData.ObjectPositionLocation;
	}
	
	/// <summary>
	/// Rows grow downward (negative y) from the slider origin, and each card is centred half a row
	/// down. Horizontal with 3 rows, column width 200, row height 100 and index 7: column 7/3 = 2
	/// gives x = 400, row 7%3 = 1 gives y = -150. With one row, index -1 from recycling lands at x
	/// = -200, before index 0.
	/// </summary>
	private Vector2 GetPositionForIndex(int index)
	{
		Vector2 pos = new Vector2();
		
		CheckSliderOnlyEnabledInOneDir();
		
		if (m_slider.horizontalEnabled)
		{ //horizontal "Normal" per Visual Designer drawings.
			if (m_numObjectsInStaticDirection == 1)
			{
				pos.x = (index * m_columnWidth);
				pos.y = -(m_rowHeight / 2.0f); //Always centered		
			}
			else
			{
				//Each time it hits m_numObjectsInStaticDirection it will be in a new row, and thus get a new slider X pos
				int horizPos = index / m_numObjectsInStaticDirection;
				pos.x = horizPos * m_columnWidth;
				pos.y = (Mathf.Abs(index % m_numObjectsInStaticDirection) * -m_rowHeight) - (m_rowHeight / 2.0f);
			}
		}
		//Slider is moving along Y axis
		else
		{
			if (m_numObjectsInStaticDirection == 1)
			{
				pos.x = 0.0f;
				pos.y = ((index * -m_rowHeight) - (m_rowHeight / 2.0f));
			}
			else
			{
				int verticlePosition = index / m_numObjectsInStaticDirection;
				pos.x = (Mathf.Abs(index % m_numObjectsInStaticDirection) * m_columnWidth);
				pos.y = (verticlePosition * -m_rowHeight) - (m_rowHeight / 2.0f);
			}
		}

		return pos;
	}
	
	
	//Handle Slider Slider events:
	protected virtual void OnSliderEndDrag(Slider slider, Vector2 dragOffset)
	{
		//Nothing in base right now.
	}
	
	private void OnSliderNotDragging(Slider slider)
	{
		//Nothing in base right now.
	}
	
	private void OnSliderDragging(Slider slider, Vector2 dragOffset)
	{
		//Nothing in base right now.
	}
	
	/// <summary>
	/// The frame's slider displacement is passed on; only its sign on the scroll axis chooses which
	/// end of the pool to recycle from.
	/// </summary>
	private void OnSliderMovingHandler(Vector3 newPos, Vector3 oldPos)
	{
		HandleCardRecycling (newPos - oldPos);
	}

	#region Card Recycling
	/// <summary>
	/// Walks the list and the window together, so it relies on the list having exactly one node per
	/// window index. Cards outside the data range are left untouched.
	/// </summary>
	public void RedecorateShownObjects()
	{
		LinkedListNode<GameObject> node = m_objectList.First;
		GameObject currGo = null;
		for (int index = m_lowestRecycleDataIndex; index <= m_highestRecycleDataIndex; ++index)
		{
			currGo = node.Value;
			if ((index >= 0) && (index < m_numObjectDataEntries))
			{	//Need to redecorate this object with available data.
				DecorateIndex(index, currGo);
			}

			node = node.Next;
		}
	}

	/// <summary>
	/// Each loop pass moves one card from one end of m_objectList to the other, shifts both window
	/// bounds by one, and repositions the card. It repeats until the end card is back inside the
	/// collider's screen edge.
	/// </summary>
	private void HandleCardRecycling(Vector3 movement)
	{
		GameObject go = null;
		
		//determine our move direction
		//slider delta is the vector of change.
		CheckSliderOnlyEnabledInOneDir();
		
		if (m_slider.horizontalEnabled) 
		{ //horizontal "Normal" per Visual Designer drawings.
			if (movement.x > 0.0f)
			{
				// move to right and going to negative X, out of screen
				while (Camera.main.WorldToScreenPoint(m_objectList.Last.Value.transform.position).x - m_objScreenBounds.extents.x
					>=
					Camera.main.WorldToScreenPoint(m_slider.SliderCollider.bounds.center + m_slider.SliderCollider.bounds.extents).x)
				{
					go = m_objectList.Last.Value;
					m_objectList.RemoveLast();
					
					//Move last element to the front of the list.
					m_highestRecycleDataIndex--;
					m_lowestRecycleDataIndex--;
					
					go.gameObject.transform.localPosition = GetPositionForIndex(m_lowestRecycleDataIndex);
					
					m_objectList.AddFirst(go);
					
					// Below index 0 there is no data, so the card is hidden rather than decorated.
					if (m_lowestRecycleDataIndex >= 0)
					{
						go.gameObject.SetActive(true);
						
						DecorateIndex(m_lowestRecycleDataIndex, go);
					}
					else
					{ //moving to negative Positions!
						go.gameObject.SetActive(false);
					}
				}
			}
			else if (movement.x < 0.0f)
			{
				// Content moving left: when the first card's right edge passes the collider's left
				// edge, that card becomes index high+1 at the end.
				while (Camera.main.WorldToScreenPoint(m_objectList.First.Value.transform.position).x + m_objScreenBounds.extents.x
					<=
					Camera.main.WorldToScreenPoint(m_slider.SliderCollider.bounds.center - m_slider.SliderCollider.bounds.extents).x)
				{
					go = m_objectList.First.Value;
					m_objectList.RemoveFirst();
					
					m_highestRecycleDataIndex++;
					m_lowestRecycleDataIndex++;
					
					go.gameObject.transform.localPosition = GetPositionForIndex(m_highestRecycleDataIndex);
					
					m_objectList.AddLast(go);
					
					// Indices past the last entry have no data, so the card is hidden.
					if (m_highestRecycleDataIndex < m_numObjectDataEntries)
					{
						go.gameObject.SetActive(true);
						
						DecorateIndex(m_highestRecycleDataIndex, go);
					}
					else
					{ //beyond, so turn off
						go.gameObject.SetActive(false);
					}
				}
			}
		}
		else //Vertical (-ish.  The screen for this increases in Y as you go up.
		{
			if (movement.y > 0.0f) 
			{ //UP, top card is Useable, must move the bottom downward
				// Content moving up: when the top card's lower edge rises above the collider's
				// top, that card moves to the bottom as index high+1.
				while (Camera.main.WorldToScreenPoint(m_objectList.First.Value.transform.position).y - m_objScreenBounds.extents.y
					>=
					Camera.main.WorldToScreenPoint(m_slider.SliderCollider.bounds.center + m_slider.SliderCollider.bounds.extents).y)
				{
					go = m_objectList.First.Value;
					m_objectList.RemoveFirst();
					
					m_highestRecycleDataIndex++;
					m_lowestRecycleDataIndex++;
					
					go.gameObject.transform.localPosition = GetPositionForIndex(m_highestRecycleDataIndex);
					
					m_objectList.AddLast(go);
					
					if (m_highestRecycleDataIndex < m_numObjectDataEntries)
					{
						go.gameObject.SetActive(true);
						
						DecorateIndex(m_highestRecycleDataIndex, go);
					}
					else
					{ //beyond, so turn off
						go.gameObject.SetActive(false);
					}
				}
			}
			else if (movement.y < 0.0f)
			{ //DOWN, Moving up to see lower cards, bottom card is Useable.
				// Content moving down: when the bottom card's upper edge drops below the
				// collider's bottom, that card moves to the top as index low-1.
				while (Camera.main.WorldToScreenPoint(m_objectList.Last.Value.transform.position).y + m_objScreenBounds.extents.y
					<=
					Camera.main.WorldToScreenPoint(m_slider.SliderCollider.bounds.center - m_slider.SliderCollider.bounds.extents).y)
				{
					go = m_objectList.Last.Value;
					m_objectList.RemoveLast();
					m_highestRecycleDataIndex--;
					m_lowestRecycleDataIndex--;
					
					go.gameObject.transform.localPosition = GetPositionForIndex(m_lowestRecycleDataIndex);
					
					m_objectList.AddFirst(go);
					
					if (m_lowestRecycleDataIndex >= 0)
					{
						go.gameObject.SetActive(true);
						
						DecorateIndex(m_lowestRecycleDataIndex, go);
					}
					else
					{ //moving to negative Positions!
						go.gameObject.SetActive(false);
					}
				}
			}
		} //end bottom half of if else if else
	}
	#endregion

	protected abstract void SetupDisplayObjectConfig();

	protected abstract void DecorateIndex(int index, GameObject go);
}

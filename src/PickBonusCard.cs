/*
 * Base behaviour for one pickable card: Initialize wires the card's button so a press plays
 * CardDown, and a release marks the card revealed, reports it through the selection callback and
 * plays RevealCard. Subclasses supply the animations by overriding the empty coroutines, and the
 * revealed flag stops a card from reporting again once shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PickBonusCard : MonoBehaviour
{
	public float cardWidth = 307f;
	public float cardHeight = 363f;

	public List<GameObject> resultCardPrefabs = new List<GameObject>();

	public bool revealed = false;
	protected bool	interactive = false;
	protected PickBonusSubView parentSubView;

	public delegate void OnCardSelected(GameObject cardObject);

	
	public int CardIndex
	{
		get; 
		protected set;
	}

	public virtual void Initialize(PickBonusSubView parentSubView, OnCardSelected cardSelected, int index)
	{
		this.parentSubView = parentSubView;
		CardIndex = index;
		BaseButton thisButton = gameObject.GetComponent<BaseButton>();
		
		thisButton.ButtonDownEvent += (BaseButton button) => 
		{
			if (interactive && ! revealed)
			{
				StartCoroutine(CardDown());
			}
		};

		thisButton.ButtonUpEvent += (BaseButton button) =>
		{
			if (interactive && ! revealed)
			{
				// Set before the callback so a second button-up, or a Deactivate made during the
				// callback, finds the card already revealed and does nothing.
				revealed = true;
				cardSelected(gameObject);
				StartCoroutine(RevealCard(true));
			}
		};

		interactive = true;
	}
	
	protected virtual IEnumerator CardDown()
	{
		yield return null;
	}
	
	
	protected virtual IEnumerator RevealCard(bool fromClick = true)
	{
		yield return null;
	}
	
	protected virtual IEnumerator KillCard()
	{
		yield return null;
	}
	
	
	public virtual void SetInteractive(bool isInteractive)
	{
		interactive = isInteractive;
	}
	
	/// <summary>
	/// Reveals an unpicked card with fromClick false and never calls the selection callback.
	/// </summary>
	public virtual void Deactivate()
	{
		if (! revealed)
		{
			revealed = true;
			StartCoroutine(RevealCard(false));
		}
	}

	protected void PositionOnParent(GameObject go, GameObject target)
	{
		go.transform.parent = target.gameObject.transform;
		go.transform.position = target.gameObject.transform.position;
	}

	public bool hasBeenRevealed()
	{
		return revealed;
	}

}

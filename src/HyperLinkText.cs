/*
 * Shows a text label that, when a press is released over its collider, opens a URL or runs a
 * callback. The URL and the callback exclude each other: setting either one clears the other. Text
 * set before Awake has found the text mesh is stored and applied in Start. HandlePress returns
 * false while the finger or mouse button is still down. On release it opens the link only if the
 * release point hits the collider.
 */
using System;
using UnityEngine;

public class HyperLinkText : GuiWidgetBase
{
	[SerializeField]
	private string m_urlLink = string.Empty;

	private Action m_hyperLinkCallback;

	private tk2dTextMesh m_linkText;

	/// <summary>
	/// Holds text passed in before Awake found the mesh; Start applies it and then clears it.
	/// </summary>
	private string m_storedLinkText;

	protected override void Awake()
	{
		base.Awake();
		m_linkText = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "text").GetComponent<tk2dTextMesh>();
	}

	protected override void Start()
	{
		base.Start();
		if (m_storedLinkText != null)
		{
			SetLinkText(m_storedLinkText);
			m_storedLinkText = null;
		}
	}

	/// <summary>
	/// Tries the URL first, then the callback, and only logs a warning when neither is set.
	/// </summary>
	private void OpenLink()
	{
		if (m_urlLink != null && m_urlLink != string.Empty)
		{
			Application.OpenURL(m_urlLink);
		}
		else if (m_hyperLinkCallback != null)
		{
			m_hyperLinkCallback();
		}
		else
		{
			PSLog.LogWarning(this, "No url or callback link set!");
		}
	}

	public void SetHyperLink(string textLabel, string urlLink)
	{
		SetLinkText(textLabel);
		SetLink(urlLink);
	}

	public void SetHyperLink(string textLabel, Action callback)
	{
		SetLinkText(textLabel);
		SetLinkCallback(callback);
	}

	public void SetLink(string urlLink)
	{
		m_urlLink = urlLink;
		m_hyperLinkCallback = null;
	}

	public void SetLinkCallback(Action callback)
	{
		m_hyperLinkCallback = callback;
		m_urlLink = string.Empty;
	}

	private void SetLinkText(string linkText)
	{
		if (m_linkText != null)
		{
			tk2dTextMeshUtils.SetText(m_linkText, linkText);
			UpdateColliderBounds();
		}
		else
		{
			m_storedLinkText = linkText;
		}
	}

	protected override bool HandlePress()
	{
		if (IsAcceptingInput)
		{
			Vector3 position = Vector3.zero;
			bool isTouchActive = true;
			if (Input.multiTouchEnabled)
			{
				bool foundFinger = false;
				for (int i = 0; i < Input.touchCount; i++)
				{
					Touch touch = Input.GetTouch(i);
					// An Ended or Canceled touch breaks out before foundFinger is set, so a lifted
					// finger counts as released, just like a finger that is no longer listed.
					if (touch.fingerId == fingerId)
					{
						position = touch.position;
						if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
						{
							break;
						}
						foundFinger = true;
					}
				}
				if (!foundFinger)
				{
					isTouchActive = false;
				}
			}
			else
			{
				if (!Input.GetMouseButton(0))
				{
					isTouchActive = false;
				}
				position = Input.mousePosition;
			}
			RaycastHit hit;
			bool colliderHit = ColliderHit(position, out hit);
			// Still pressed: report false and wait; the hit test only matters on the release
			// frame.
			if (isTouchActive)
			{
				return false;
			}
			if (colliderHit)
			{
				OpenLink();
			}
		}
		return true;
	}
}

/*
 * Keeps one shared list of GUI widgets sorted by ascending world z, and each frame lets them claim
 * input in that order. In Update, the first widget whose UpdateWidget returns true takes the
 * input, and every later widget gets NotBeingPressed. Adds and removes made during that loop are
 * queued and applied afterwards, so the list is not changed while it is being enumerated. The list
 * is re-sorted when a widget is added or a z value has moved. After OnDestroy, GetInstance returns
 * null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuiWidgetManager : Manager
{
	private static GuiWidgetManager instance = null;
	/// <summary>
	/// Set only in OnDestroy and never cleared here, so GetInstance returns null from then on.
	/// </summary>
	private static bool s_isDestroyed = false;
	private bool m_isInUpdateLoop = false;
	private bool m_isMouseButtonPressed = false;

	private List<GuiWidgetBase> m_widgetList = new List<GuiWidgetBase>();

	private List<GuiWidgetBase> m_widgetsToAdd = new List<GuiWidgetBase>();

	private List<GuiWidgetBase> m_widgetsToRemove = new List<GuiWidgetBase>();

	private bool inputEnabled = true;

	public static GuiWidgetManager GetInstance()
	{
		return (!s_isDestroyed) ? GetInstance<GuiWidgetManager>(ref instance) : null;
	}

	private void Start()
	{
		GetInstance();
		EnableInput(true);
	}

	/// <summary>
	/// Reports any live input: a touch, a left mouse button held across frames, a focused
	/// InputTextfield, or characters typed this frame.
	/// </summary>
	private bool IsDeviceGettingInput()
	{
		bool multiTouch = Input.multiTouchEnabled;
		if (multiTouch)
		{
			if (Input.touchCount > 0)
			{
				return true;
			}
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
			{
				m_isMouseButtonPressed = true;
			}
			if (Input.GetMouseButtonUp(0))
			{
				m_isMouseButtonPressed = false;
			}
			if (m_isMouseButtonPressed)
			{
				return true;
			}
		}
		using (List<GuiWidgetBase>.Enumerator enumerator = m_widgetList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				GuiWidgetBase current = enumerator.Current;
				if (!(current is InputTextfield))
				{
					continue;
				}
				InputTextfield inputTextfield = (InputTextfield)current;
				if (inputTextfield.HasFocus)
				{
					return true;
				}
			}
		}
		return Input.inputString.Length > 0;
	}

	private void Update()
	{
		if (!IsInputEnabled())
		{
			return;
		}
		m_isInUpdateLoop = true;
		bool needsSort = false;
		bool inputTaken = false;
		// Destroyed Unity objects compare equal to null, so they are dropped before enumeration.
		m_widgetList = m_widgetList.Where((GuiWidgetBase x) => x != null).ToList();
		using (List<GuiWidgetBase>.Enumerator enumerator = m_widgetList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				GuiWidgetBase current = enumerator.Current;
				// A z change since the widget was registered marks the list for re-sorting.
				if (current.TrackedZPos != current.transform.position.z)
				{
					needsSort = true;
				}
				if (inputTaken)
				{
					current.NotBeingPressed();
				}
				else
				{
					inputTaken = current.UpdateWidget();
				}
			}
		}
		m_isInUpdateLoop = false;
		using (List<GuiWidgetBase>.Enumerator enumerator2 = m_widgetsToAdd.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				GuiWidgetBase current2 = enumerator2.Current;
				AddGuiWidget(current2);
				needsSort = true;
			}
		}
		m_widgetsToAdd.Clear();
		using (List<GuiWidgetBase>.Enumerator enumerator3 = m_widgetsToRemove.GetEnumerator())
		{
			while (enumerator3.MoveNext())
			{
				GuiWidgetBase current3 = enumerator3.Current;
				RemoveGuiWidget(current3);
			}
		}
		m_widgetsToRemove.Clear();
		if (needsSort)
		{
			m_widgetList.Sort(ZSortWidgets);
		}
	}

	private void OnDestroy()
	{
		EnableInput(false);
		m_widgetList.Clear();
		s_isDestroyed = true;
	}

	private static int ZSortWidgets(GuiWidgetBase lhs, GuiWidgetBase rhs)
	{
		if (lhs == null)
		{
			// Null sorts before any widget, and two nulls compare equal.
			return (!(rhs == null)) ? (-1) : 0;
		}
		if (rhs == null)
		{
			return 1;
		}
		Vector3 position = lhs.transform.position;
		return position.z.CompareTo(rhs.transform.position.z);
	}

	public void EnableInput(bool enable)
	{
		inputEnabled = enable;
	}

	public bool IsInputEnabled()
	{
		return inputEnabled;
	}

	public void AddGuiWidget(GuiWidgetBase widget)
	{
		// Records z for the moved-z check in Update.
		widget.TrackedZPos = widget.transform.position.z;
		// Inside Update the widget is only queued, because changing m_widgetList would break the
		// running enumerator.
		if (m_isInUpdateLoop)
		{
			m_widgetsToAdd.Add(widget);
			return;
		}
		m_widgetList.Add(widget);
		m_widgetList.Sort(ZSortWidgets);
	}

	public void RemoveGuiWidget(GuiWidgetBase widget)
	{
		if (m_isInUpdateLoop)
		{
			m_widgetsToRemove.Add(widget);
		}
		else
		{
			m_widgetList.Remove(widget);
		}
	}
}

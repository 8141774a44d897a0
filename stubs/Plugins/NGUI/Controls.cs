// Stand-in for NGUI's controls (UIButtonColor, UIButton, UIToggle, UIInput, UIEventTrigger): they keep
// their state and run their EventDelegate lists when the host sends them the UI event messages
// (OnClick, OnPress) or, for an input, sets its value and calls Submit. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// The state colours of a button are held values: nothing is tinted.
public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public State state = State.Normal;
	// Not serialized: an unset target is no reason for the engine to give each button a placeholder.
	[System.NonSerialized] public GameObject tweenTarget;
	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	public Color pressed = Color.white;
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;

	public void SetState(State state, bool instant)
	{
		this.state = state;
	}
}

/// Runs onClick, with UIButton.current set, when clicked while enabled.
public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] bool m_isEnabled = true;

	/// The sprite shown in the normal state: the name goes to the sprite of the button's target.
	public string normalSprite
	{
		set
		{
			UISprite sprite = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>();
			if (sprite != null)
				sprite.spriteName = value;
		}
	}

	public bool isEnabled
	{
		get { return enabled && m_isEnabled; }
		set
		{
			m_isEnabled = value;
			SetState(value ? State.Normal : State.Disabled, true);
		}
	}

	void OnClick()
	{
		if (!isEnabled)
			return;
		UIButton previous = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = previous;
	}
}

/// A check box: a click flips its value; a change of value runs onChange with UIToggle.current set.
public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public bool value
	{
		get { return startsActive; }
		set
		{
			if (startsActive == value)
				return;
			startsActive = value;
			UIToggle previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}

	/// As NGUI does, the starting value is reported once through onChange.
	void Start()
	{
		UIToggle previous = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = previous;
	}

	void OnClick()
	{
		if (enabled)
			value = !value;
	}
}

/// A text field: the label under it shows the value, or the default text while the value is empty.
/// The host types by setting value and then calling Submit.
public class UIInput : MonoBehaviour
{
	public static UIInput current;
	/// The field that has the keyboard focus; the host never focuses one.
	public static UIInput selection;

	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string m_value = "";
	[SerializeField] string m_defaultText = "";

	public string defaultText
	{
		get { return m_defaultText; }
		set
		{
			m_defaultText = value;
			UpdateLabel();
		}
	}

	public string value
	{
		get { return m_value; }
		set
		{
			if (value == null)
				value = "";
			if (m_value == value)
				return;
			m_value = value;
			UpdateLabel();
			Run(onChange);
		}
	}

	public void Submit()
	{
		Run(onSubmit);
	}

	void Run(List<EventDelegate> list)
	{
		UIInput previous = current;
		current = this;
		EventDelegate.Execute(list);
		current = previous;
	}

	// The label is the input's own, shown or not.
	void UpdateLabel()
	{
		UILabel[] labels = GetComponentsInChildren<UILabel>(true);
		UILabel label = labels.Length > 0 ? labels[0] : null;
		if (label != null)
			label.text = string.IsNullOrEmpty(m_value) ? m_defaultText : m_value;
	}
}

/// Runs its lists on the UI event messages, with UIEventTrigger.current set.
public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnPress(bool pressed)
	{
		if (pressed)
			Run(onPress);
	}

	void OnClick()
	{
		Run(onClick);
	}

	void Run(List<EventDelegate> list)
	{
		if (!enabled)
			return;
		UIEventTrigger previous = current;
		current = this;
		EventDelegate.Execute(list);
		current = previous;
	}
}

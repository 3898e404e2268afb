// Stands in for NGUI's clickable components: UIButton, UIButtonMessage and UIEventTrigger (run
// their onClick lists or send their message on OnClick, the message a click delivers), UIToggle
// (a click flips `value`; a change runs onChange) and UIInput (keeps the typed `value`; a change
// runs onChange, Submit runs onSubmit).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// A disabled button's collider is off, so it takes no clicks.
	public bool isEnabled
	{
		get { return enabled && NGUIInternal.ColliderOn(gameObject); }
		set
		{
			Collider[] cs = GetComponents<Collider>();
			if (cs.Length > 0) foreach (Collider c in cs) c.enabled = value;
			else enabled = value;
		}
	}

	void OnClick() { if (isEnabled) EventDelegate.Execute(onClick); }
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }

	void OnPress(bool isPressed)
	{
		if (enabled && (isPressed ? trigger == Trigger.OnPress : trigger == Trigger.OnRelease)) Send();
	}

	// The message goes to the target (this object when none is set), with this object as its
	// argument.
	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick() { if (NGUIInternal.ColliderOn(gameObject)) EventDelegate.Execute(onClick); }
}

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool mValue;

	public bool value
	{
		get { return mValue; }
		set { if (mValue == value) return; mValue = value; EventDelegate.Execute(onChange); }
	}

	void OnClick() { if (enabled) value = !value; }
}

public class UIInput : MonoBehaviour
{
	public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	public KeyboardType keyboardType = KeyboardType.Default;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	[SerializeField] string mValue = "";
	static UIInput selection;

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}

	// The input that has the keyboard's focus.
	public bool isSelected
	{
		get { return selection == this; }
		set { if (value) selection = this; else if (selection == this) selection = null; }
	}

	public void Submit() { EventDelegate.Execute(onSubmit); }
}

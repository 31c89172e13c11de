// Stand-in for NGUI (third-party Unity asset): UIInput keeps its text (cut to characterLimit) and shows
// it, or defaultText when empty, on its label; a change of text runs onChange with UIInput.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum KeyboardType
	{
		Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3,
		NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7,
	}

	public delegate char OnValidate(string text, int charIndex, char addedChar);

	public static UIInput current;

	public UILabel label;
	public KeyboardType keyboardType = KeyboardType.Default;
	public int characterLimit = 0;
	public OnValidate onValidate;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue = "";
	[SerializeField] protected string mDefaultText = "";

	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value; UpdateLabel(); }
	}

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			if (mValue == v) return;
			mValue = v;
			UpdateLabel();
			UIInput before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	void UpdateLabel()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}
}

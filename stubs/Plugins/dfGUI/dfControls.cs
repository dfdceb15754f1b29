// Stand-in for dfGUI's controls: labels, buttons, sprites, panels, bars, checkboxes, textboxes and tabstrips.
using UnityEngine;

public class dfLabel : dfControl
{
	string mText = "";

	public string Text { get { return mText; } set { mText = value ?? ""; } }
	public string BackgroundSprite { get; set; }
	public Color32 BackgroundColor { get; set; }
	public float TextScale { get; set; }

	internal override string Describe()
	{
		return "\"" + mText + "\"" + (string.IsNullOrEmpty(BackgroundSprite) ? "" : "  sprite " + BackgroundSprite);
	}
}

public class dfRichTextLabel : dfLabel
{
	public bool AllowScrolling { get; set; }
	/// <summary>
	/// Does nothing in this stub; in dfGUI it scrolls the label's content to its end.
	/// </summary>
	public void ScrollToBottom() { }
}

public class dfButton : dfControl
{
	string mText = "";

	public string Text { get { return mText; } set { mText = value ?? ""; } }
	public string BackgroundSprite { get; set; }
	public Color32 FocusBackgroundColor { get; set; }

	internal override string Describe()
	{
		return mText.Length > 0 ? "\"" + mText + "\"" : string.IsNullOrEmpty(BackgroundSprite) ? "" : "sprite " + BackgroundSprite;
	}
}

public class dfCheckbox : dfControl
{
	string mText = "";
	bool mChecked;

	public string Text { get { return mText; } set { mText = value ?? ""; } }
	public bool IsChecked { get { return mChecked; } set { mChecked = value; } }

	/// <summary>Click is raised before the box flips, so its handlers read the value being left.</summary>
	protected override void OnClick(dfMouseEventArgs args)
	{
		base.OnClick(args);
		IsChecked = !IsChecked;
	}

	internal override string Describe() { return (mChecked ? "[x] " : "[ ] ") + "\"" + mText + "\""; }
}

public class dfTextbox : dfControl
{
	string mText = "";

	public string Text
	{
		get { return mText; }
		set
		{
			value = value ?? "";
			if (mText == value) return;
			mText = value;
			PropertyChangedEventHandler<string> h = TextChanged;
			if (h != null) h(this, value);
			Signal("OnTextChanged", h, this, value);
		}
	}
	public event PropertyChangedEventHandler<string> TextChanged;

	internal override string Describe() { return "[" + mText + "]"; }
}

public class dfSprite : dfControl
{
	public string SpriteName { get; set; }
	public float FillAmount { get; set; }

	internal override string Describe() { return string.IsNullOrEmpty(SpriteName) ? "" : "sprite " + SpriteName; }
}

public class dfRadialSprite : dfSprite { }

public class dfTextureSprite : dfControl
{
	public Texture Texture { get; set; }

	internal override string Describe() { return Texture == null ? "no texture" : "texture " + Texture.width + "x" + Texture.height; }
}

/// <summary>
/// Adds nothing here; dfGUI's web sprite loads its texture from a web address.
/// </summary>
public class dfWebSprite : dfTextureSprite { }

public class dfPanel : dfControl
{
	public string BackgroundSprite { get; set; }
}

public class dfProgressBar : dfControl
{
	float mValue, mMin, mMax = 1f;

	public float MinValue { get { return mMin; } set { mMin = value; Value = mValue; } }
	public float MaxValue { get { return mMax; } set { mMax = value; Value = mValue; } }
	public float Value
	{
		get { return mValue; }
		set
		{
			value = Mathf.Max(mMin, Mathf.Min(mMax, value));
			if (mValue == value) return;
			mValue = value;
			PropertyChangedEventHandler<float> h = ValueChanged;
			if (h != null) h(this, value);
			Signal("OnValueChanged", h, this, value);
		}
	}
	public event PropertyChangedEventHandler<float> ValueChanged;

	/// <summary>Set by the scene: a touch sets the value from where the bar is touched.</summary>
	public bool ActAsSlider;

	protected override void OnClick(dfMouseEventArgs args)
	{
		base.OnClick(args);
		if (ActAsSlider) Value = mMin + (mMax - mMin) * (args.Position.x - AbsolutePosition().x) / Width;
	}

	internal override string Describe() { return "value " + mValue + " of " + mMin + ".." + mMax; }
}

/// <summary>Its child controls are the tabs; clicking one selects it. TabPages (set by the scene) holds one page a
/// tab, and only the selected tab's page is visible.</summary>
public class dfTabstrip : dfControl
{
	public dfControl TabPages;
	int mIndex = -1;

	public int SelectedIndex
	{
		get { return mIndex; }
		set
		{
			if (TabPages != null)
				for (int i = 0; i < TabPages.transform.childCount; i++)
				{
					dfControl page = TabPages.transform.GetChild(i).GetComponent<dfControl>();
					if (page != null) page.IsVisible = i == value;
				}
			if (mIndex == value) return;
			mIndex = value;
			if (SelectedIndexChanged != null) SelectedIndexChanged(this, value);
		}
	}
	public event PropertyChangedEventHandler<int> SelectedIndexChanged;

	internal void Select(dfControl tab)
	{
		for (int i = 0; i < transform.childCount; i++)
			if (transform.GetChild(i) == tab.transform) SelectedIndex = i;
	}

	internal override string Describe() { return "tab " + mIndex; }
}

// Stand-in for dfGUI's dfControl: the base of every control, its state, its mouse events and their messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public delegate void MouseEventHandler(dfControl control, dfMouseEventArgs mouseEvent);
public delegate void PropertyChangedEventHandler<T>(dfControl control, T value);

public class dfMouseEventArgs
{
	public Vector2 Position;

	public dfMouseEventArgs(Vector2 position) { Position = position; }
}

public enum dfControlOrientation { Horizontal, Vertical }

public class dfControl : MonoBehaviour
{
	internal static readonly List<dfControl> sAll = new List<dfControl>();
	static int sSerial;
	[NonSerialized] internal int mSerial;

	bool mVisible = true, mEnabled = true, mInteractive = true;
	float mOpacity = 1f;
	Color32 mColor = new Color32(255, 255, 255, 255);
	Vector2 mSize = new Vector2(100, 25);
	Vector3 mPosition;
	int mZOrder;

	public event MouseEventHandler Click, MouseDown, MouseUp;
	public event PropertyChangedEventHandler<Vector2> SizeChanged;
	public event PropertyChangedEventHandler<bool> IsVisibleChanged;

	void Awake()
	{
		dfConsole.Register();
		mSerial = ++sSerial;
		sAll.Add(this);
	}

	void OnDestroy() { sAll.Remove(this); }

	public bool IsVisible
	{
		get { return mVisible; }
		set
		{
			if (mVisible == value) return;
			mVisible = value;
			if (IsVisibleChanged != null) IsVisibleChanged(this, value);
		}
	}

	public bool IsEnabled { get { return mEnabled; } set { mEnabled = value; } }
	public bool IsInteractive { get { return mInteractive; } set { mInteractive = value; } }
	public float Opacity { get { return mOpacity; } set { mOpacity = Mathf.Clamp01(value); } }
	public Color32 Color { get { return mColor; } set { mColor = value; } }
	public int ZOrder { get { return mZOrder; } set { mZOrder = value; } }

	/// <summary>Top-left corner in the parent control, in pixels, y growing downwards.</summary>
	public Vector3 RelativePosition { get { return mPosition; } set { mPosition = value; } }

	public Vector2 Size
	{
		get { return mSize; }
		set
		{
			if (mSize.x == value.x && mSize.y == value.y) return;
			mSize = value;
			if (SizeChanged != null) SizeChanged(this, value);
		}
	}
	public float Width { get { return mSize.x; } set { Size = new Vector2(value, mSize.y); } }
	public float Height { get { return mSize.y; } set { Size = new Vector2(mSize.x, value); } }

	public Vector3 GetCenter() { return mPosition + new Vector3(mSize.x / 2, mSize.y / 2, 0); }

	/// <summary>The control of the first GameObject below this one with that name.</summary>
	public dfControl Find(string name)
	{
		foreach (dfControl c in GetComponentsInChildren<dfControl>(true))
			if (c != this && c.name == name) return c;
		return null;
	}

	/// <summary>The control's rectangle on the device screen, in pixels from the top-left corner.</summary>
	public Rect GetScreenRect()
	{
		Vector2 screen = GetManager().GetScreenSize(), p = AbsolutePosition();
		float sx = Screen.width / screen.x, sy = Screen.height / screen.y;
		return new Rect(p.x * sx, p.y * sy, mSize.x * sx, mSize.y * sy);
	}

	internal dfControl Parent { get { return transform.parent == null ? null : transform.parent.GetComponent<dfControl>(); } }

	public dfGUIManager GUIManager { get { return GetManager(); } }

	public dfGUIManager GetManager()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			dfGUIManager m = t.GetComponent<dfGUIManager>();
			if (m != null) return m;
		}
		return dfGUIManager.Any();
	}

	/// <summary>Instantiates the prefab as a child of this control and returns its control.</summary>
	public dfControl AddPrefab(GameObject prefab)
	{
		GameObject go = (GameObject)Instantiate(prefab);
		go.transform.parent = transform;
		return go.GetComponent<dfControl>();
	}

	/// <summary>Position of the top-left corner on the GUI's screen (pixels, y downwards).</summary>
	internal Vector2 AbsolutePosition()
	{
		Vector2 p = mPosition;
		for (dfControl c = Parent; c != null; c = c.Parent) p += (Vector2)c.mPosition;
		return p;
	}

	/// <summary>On screen: its GameObject is active and it and every control above it are visible.</summary>
	internal bool IsShown()
	{
		if (!gameObject.activeInHierarchy) return false;
		for (dfControl c = this; c != null; c = c.Parent)
			if (!c.mVisible) return false;
		return true;
	}

	internal bool IsClickable()
	{
		if (!IsShown() || !mInteractive) return false;
		for (dfControl c = this; c != null; c = c.Parent)
			if (!c.mEnabled) return false;
		return true;
	}

	/// <summary>What the console's `show` prints after the path.</summary>
	internal virtual string Describe() { return ""; }

	/// <summary>A touch on the control: MouseDown, MouseUp, Click.</summary>
	internal void Press(Vector2 position)
	{
		var args = new dfMouseEventArgs(position);
		Raise(MouseDown, "OnMouseDown", args);
		Raise(MouseUp, "OnMouseUp", args);
		OnClick(args);
	}

	/// <summary>A finger put down on the control and held (MouseDown), or lifted from it (MouseUp, no Click).</summary>
	internal void Hold(Vector2 position, bool down)
	{
		var args = new dfMouseEventArgs(position);
		if (down) Raise(MouseDown, "OnMouseDown", args);
		else Raise(MouseUp, "OnMouseUp", args);
	}

	protected virtual void OnClick(dfMouseEventArgs args)
	{
		Raise(Click, "OnClick", args);
		dfTabstrip strip = transform.parent == null ? null : transform.parent.GetComponent<dfTabstrip>();
		if (strip != null) strip.Select(this);
	}

	void Raise(MouseEventHandler handler, string message, dfMouseEventArgs args)
	{
		if (handler != null) handler(this, args);
		Signal(message, handler, this, args);
	}

	/// <summary>Sends a message to the other scripts of this GameObject that have a method of that name taking these
	/// arguments, unless that method is already subscribed to the event raised with it.</summary>
	protected void Signal(string message, Delegate subscribed, params object[] args)
	{
		foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
		{
			if (mb == this || !mb.enabled) continue;
			MethodInfo m = FindMethod(mb.GetType(), message, args);
			if (m == null) continue;
			if (subscribed != null && Array.Exists(subscribed.GetInvocationList(), d => ReferenceEquals(d.Target, mb) && d.Method == m)) continue;
			try { m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
	}

	static MethodInfo FindMethod(Type type, string name, object[] args)
	{
		const BindingFlags all = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(all))
			{
				if (m.Name != name) continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length != args.Length) continue;
				bool fits = true;
				for (int i = 0; i < ps.Length; i++)
					if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i])) fits = false;
				if (fits) return m;
			}
		return null;
	}
}

// Stand-in for dfGUI's input and rendering: the player's console commands `click`, `press`, `release`, `type`, `drag` and `show` on the controls.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class dfConsole
{
	static bool sRegistered;
	static dfControl sHeld;	// the control a finger is held on, from press to release

	/// <summary>Adds the commands to the player's console; the first control's Awake calls it too.</summary>
	public static void Register()
	{
		if (sRegistered) return;
		sRegistered = true;
		StandInPlayer.AddCommand("click NAME", Click);
		StandInPlayer.AddCommand("press NAME", Press);
		StandInPlayer.AddCommand("release", rest => Release());
		StandInPlayer.AddCommand("type NAME TEXT", Type);
		StandInPlayer.AddCommand("drag NAME", Drag);
		StandInPlayer.AddCommand("show", rest => Show());
	}

	static void Click(string name)
	{
		dfControl c = Find<dfControl>(name.Trim());
		if (c != null) c.Press(Touch(c));
	}

	static void Press(string name)
	{
		dfControl c = Find<dfControl>(name.Trim());
		if (c == null) return;
		sHeld = c;
		c.Hold(Touch(c), true);
	}

	static void Release()
	{
		if (sHeld) sHeld.Hold(Touch(sHeld), false);
		else Console.WriteLine("no finger held");
		sHeld = null;
	}

	/// <summary>The control's centre in GUI pixels; Input.mousePosition moves there.</summary>
	static Vector2 Touch(dfControl c)
	{
		Vector2 centre = c.AbsolutePosition() + c.Size / 2;
		Vector2 screen = c.GetManager().GuiToScreen(centre);
		StandInPlayer.SetMouse(new Vector3(screen.x, screen.y, 0));
		return centre;
	}

	/// <summary>A finger across the control's area, to and fro in rows 40 GUI pixels apart, 20 pixels a frame, told to
	/// the pan gesture on the control or above it; Input.mousePosition follows.</summary>
	static void Drag(string name)
	{
		dfControl c = Find<dfControl>(name.Trim());
		if (c == null) return;
		dfPanGesture pan = null;
		for (Transform t = c.transform; t != null && pan == null; t = t.parent) pan = t.GetComponent<dfPanGesture>();
		if (pan == null)
		{
			Console.WriteLine("no pan gesture on " + name);
			return;
		}
		Vector2 p = c.AbsolutePosition(), screen = Vector2.zero;
		int phase = 0, row = 0;
		for (float y = Mathf.Min(20, c.Size.y / 2); y < c.Size.y; y += 40, row++)
			for (float i = 0; i <= c.Size.x; i += 20)
			{
				screen = c.GetManager().GuiToScreen(p + new Vector2(row % 2 == 0 ? i : c.Size.x - i, y));
				StandInPlayer.SetMouse(screen);
				pan.Raise(phase, screen);
				phase = 1;
				StandInPlayer.Frame();
			}
		pan.Raise(2, screen);
	}

	static void Type(string rest)
	{
		rest = rest.Trim();
		int sp = rest.IndexOf(' ');
		dfTextbox box = Find<dfTextbox>(sp < 0 ? rest : rest.Substring(0, sp));
		if (box != null) box.Text = sp < 0 ? "" : rest.Substring(sp + 1);
	}

	static void Show()
	{
		List<dfControl> shown = Live().FindAll(c => c.IsShown());
		shown.Sort((a, b) => Compare(Order(a), Order(b)));
		foreach (dfControl c in shown)
		{
			string d = c.Describe();
			Console.WriteLine(Path(c) + (d.Length > 0 ? "  " + d : "") + (c.IsClickable() ? "" : "  (disabled)"));
		}
	}

	/// <summary>The clickable control whose path ends with name (whole names); the last created if several.</summary>
	static T Find<T>(string name) where T : dfControl
	{
		T found = null;
		bool any = false;
		foreach (dfControl c in Live())
		{
			string path = Path(c);
			if (path != name && !path.EndsWith("/" + name)) continue;
			any = true;
			if (c is T && c.IsClickable() && (found == null || c.mSerial > found.mSerial)) found = (T)c;
		}
		if (found == null)
			Console.WriteLine(any ? "no visible, enabled " + typeof(T).Name + " named " + name : "no control named " + name);
		return found;
	}

	static List<dfControl> Live()
	{
		dfControl.sAll.RemoveAll(c => !c);
		return new List<dfControl>(dfControl.sAll);
	}

	static string Path(dfControl c)
	{
		string path = c.name;
		for (Transform t = c.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}

	// Tree order: the creation order of the root's first control, then the child index at each level.
	static List<int> Order(dfControl c)
	{
		var order = new List<int>();
		Transform t = c.transform;
		for (; t.parent != null; t = t.parent)
			for (int i = 0; i < t.parent.childCount; i++)
				if (t.parent.GetChild(i) == t) order.Insert(0, i);
		dfControl root = t.GetComponentInChildren<dfControl>();
		order.Insert(0, root != null ? root.mSerial : 0);
		return order;
	}

	static int Compare(List<int> a, List<int> b)
	{
		for (int i = 0; i < a.Count && i < b.Count; i++)
			if (a[i] != b[i]) return a[i].CompareTo(b[i]);
		return a.Count.CompareTo(b.Count);
	}
}

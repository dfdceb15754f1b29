// Stand-in for dfGUI's dfGUIManager: the root of a GUI, with a fixed screen size in GUI pixels.
using System.Collections.Generic;
using UnityEngine;

public class dfGUIManager : MonoBehaviour
{
	static readonly List<dfGUIManager> sManagers = new List<dfGUIManager>();
	static dfGUIManager sDefault;

	public int FixedWidth = 1280;
	public int FixedHeight = 720;

	void Awake() { sManagers.Add(this); }
	void OnDestroy() { sManagers.Remove(this); }

	public Vector2 GetScreenSize() { return new Vector2(FixedWidth, FixedHeight); }

	/// <summary>A screen point (pixels, y upwards) as a GUI point (GUI pixels, y downwards).</summary>
	public Vector2 ScreenToGui(Vector2 position)
	{
		return new Vector2(position.x * FixedWidth / Screen.width, (Screen.height - position.y) * FixedHeight / Screen.height);
	}

	internal Vector2 GuiToScreen(Vector2 position)
	{
		return new Vector2(position.x * Screen.width / FixedWidth, Screen.height - position.y * Screen.height / FixedHeight);
	}

	/// <summary>The manager of a control that has none above it: the first live one, else a default one.</summary>
	internal static dfGUIManager Any()
	{
		sManagers.RemoveAll(m => !m);
		if (sManagers.Count > 0) return sManagers[0];
		if (!sDefault) sDefault = new GameObject("dfGUIManager").AddComponent<dfGUIManager>();
		return sDefault;
	}
}

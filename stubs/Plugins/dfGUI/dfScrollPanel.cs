// Stand-in for dfGUI's dfScrollPanel and its virtual scrolling: tiles implementing IDFVirtualScrollingTile filled from a list.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface IDFVirtualScrollingTile
{
	int VirtualScrollItemIndex { get; set; }
	void OnScrollPanelItemVirtualize(object backingListItem);
	dfPanel GetDfPanel();
}

public class dfScrollPanel : dfPanel
{
	Vector2 mScroll;

	public dfControlOrientation WheelScrollDirection { get; set; }

	public Vector2 ScrollPosition
	{
		get { return mScroll; }
		set
		{
			if (mScroll.x == value.x && mScroll.y == value.y) return;
			mScroll = value;
			if (ScrollPositionChanged != null) ScrollPositionChanged(this, value);
		}
	}
	public event PropertyChangedEventHandler<Vector2> ScrollPositionChanged;

	public void ScrollToTop() { ScrollPosition = new Vector2(mScroll.x, 0); }

	/// <summary>Fills one tile a list item, top to bottom: the first child tile is the template, more are cloned
	/// from it as needed, and tiles left over are hidden. The work is done at once; the result can be yielded.</summary>
	public IEnumerator Virtualize<T>(IList<T> items)
	{
		List<IDFVirtualScrollingTile> tiles = Tiles();
		if (tiles.Count == 0)
		{
			Debug.LogWarning("dfScrollPanel " + name + ": no child implements IDFVirtualScrollingTile");
			return null;
		}
		float y = 0;
		for (int i = 0; i < items.Count; i++)
		{
			if (i == tiles.Count)
			{
				var go = (GameObject)Instantiate(((Component)tiles[0]).gameObject);
				go.name = ((Component)tiles[0]).gameObject.name;
				go.transform.parent = transform;
				tiles.Add(Tile(go.transform));
			}
			dfPanel panel = tiles[i].GetDfPanel();
			panel.IsVisible = true;
			panel.RelativePosition = new Vector3(0, y, 0);
			y += panel.Height;
			tiles[i].VirtualScrollItemIndex = i;
			tiles[i].OnScrollPanelItemVirtualize(items[i]);
		}
		for (int i = items.Count; i < tiles.Count; i++) tiles[i].GetDfPanel().IsVisible = false;
		return null;
	}

	/// <summary>Hides the tiles and scrolls back to the top.</summary>
	public IEnumerator ResetVirtualScrollingData()
	{
		foreach (IDFVirtualScrollingTile tile in Tiles()) tile.GetDfPanel().IsVisible = false;
		ScrollPosition = Vector2.zero;
		return null;
	}

	List<IDFVirtualScrollingTile> Tiles()
	{
		var tiles = new List<IDFVirtualScrollingTile>();
		for (int i = 0; i < transform.childCount; i++)
		{
			IDFVirtualScrollingTile tile = Tile(transform.GetChild(i));
			if (tile != null) tiles.Add(tile);
		}
		return tiles;
	}

	static IDFVirtualScrollingTile Tile(Transform t)
	{
		foreach (MonoBehaviour mb in t.GetComponents<MonoBehaviour>())
			if (mb is IDFVirtualScrollingTile) return (IDFVirtualScrollingTile)mb;
		return null;
	}
}

/*
 * Builds the lobby's play controls and two prefabs served by resource path: the queue panel and
 * the chips-fall dialog. RegisterPlay maps each path to its builder and also registers the game
 * scene. PlayParts adds MiddlePanel to the lobby scene and passes it its objects under named
 * members through Set.
 */
using System;
using UnityEngine;

public static partial class Program
{
	// the queue and the first game's pairing panel, then the game scene
	static void RegisterPlay()
	{
		StandInPlayer.RegisterResource("Prefab/LobbyPrefab/QueuePanel", QueuePanel);
		StandInPlayer.RegisterResource("Prefab/CommonPrefabs/ChipsFallDialogPanel", ChipsFallDialogPanel);
		RegisterGameScene();
	}

	// the lobby's play part: MiddlePanel with the ticket buttons
	static partial void PlayParts(GameObject root)
	{
		// MiddlePanel goes under an existing LobbyCanvas child if there is one, otherwise directly
		// under the root. LobbyScene runs LobbyMainParts first, so anything that part adds is
		// already there.
		Transform canvas = root.transform.Find("LobbyCanvas");
		dfPanel panel = Add<dfPanel>(canvas != null ? canvas : root.transform, "MiddlePanel");
		MiddlePanel middle = panel.gameObject.AddComponent<MiddlePanel>();
		Set(middle, "MiddlePanel_go", panel.gameObject);
		Set(middle, "InviteButton_go", Button<dfButton>(panel, "Invite", "Invite").gameObject);
		GameObject[] tickets = new GameObject[3];
		for (int i = 0; i < 3; i++)
			tickets[i] = Button<dfButton>(panel, "Ticket" + (i + 1), (i + 1) + (i == 0 ? " Ticket" : " Tickets")).gameObject;
		Set(middle, "TicketButton_gos", tickets);
		// The search covers the whole tree, inactive objects included. It runs before
		// ScratchCardParts, so only a PopPanel that already exists is found. If there are several,
		// each one is passed in turn.
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
			if (t.name == "PopPanel") Set(middle, "PopPanel_go", t.gameObject);
	}

	static GameObject QueuePanel()
	{
		dfPanel queue = new GameObject("QueuePanel").AddComponent<dfPanel>();
		dfPanel main = Add<dfPanel>(queue, "MainPanel");
		Button<dfButton>(main, "BackButton", "Back");
		Add<dfLabel>(main, "MSG");
		Add<dfLabel>(main, "WaitingTimeLabel");
		dfPanel intro = Add<dfPanel>(main, "GameIntroPanel");
		foreach (string name in new string[] { "PlayerNumLabel", "TicketNumLabel", "CostNumLabel" })
			Add<dfLabel>(intro, name);
		return queue.gameObject;
	}

	static GameObject ChipsFallDialogPanel()
	{
		dfPanel panel = new GameObject("ChipsFallDialogPanel").AddComponent<dfPanel>();
		Set(panel.gameObject.AddComponent<ChipsFallAnimation>(), "MoneyStack", Add<dfSprite>(panel, "MoneyStack"));
		DropGoldEffect gold = panel.gameObject.AddComponent<DropGoldEffect>();
		for (int i = 0; i < 3; i++)
			gold.GoldList.Add(Add<dfSprite>(panel, "Gold" + i));
		Add<dfLabel>(panel, "MessageText");
		return panel.gameObject;
	}
}

using UnityEngine;

public static partial class Program
{
	static void LobbyScene()
	{
		new GameObject("LobbyScene");
	}
}

using UnityEngine;

public static partial class Program
{
	// the lobby's parts, each in its own file
	static partial void LobbyMainParts(GameObject root);
	static partial void PlayParts(GameObject root);
	static partial void ScratchCardParts(GameObject root);

	static void LobbyScene()
	{
		GameObject root = Root("LobbyScene");
		LobbyMainParts(root);
		PlayParts(root);
		ScratchCardParts(root);
	}
}

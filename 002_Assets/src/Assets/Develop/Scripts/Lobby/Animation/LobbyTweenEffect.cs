/*
 * A lazily created singleton that drives the dfTweenGroup on the LobbyCanvas object. Tween 0 moves
 * the lobby in and tween 1 moves it out; moving out also reports a lobby view 0.3 s later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LobbyTweenEffect : MonoBehaviour
{
    private static GameObject lobbyCanvas_go = null;				// 控制介面
    private static dfTweenGroup dfLobbyTweenGroup = null;				// DFTween	

    private static LobbyTweenEffect instance;
    public static LobbyTweenEffect Instance {
        get {
            // The first access builds the host object and caches the canvas references that every
            // method uses, so LobbyCanvas must already exist in the scene.
            if (instance == null) {
                var go = new GameObject("LobbyTweenEffect");
                instance = go.AddComponent<LobbyTweenEffect>();
                lobbyCanvas_go = GameObject.Find("LobbyCanvas");
                dfLobbyTweenGroup = lobbyCanvas_go.GetComponent<dfTweenGroup>();
                dfPanel _dfPanel = lobbyCanvas_go.GetComponent<dfPanel>();
                Vector2 size = _dfPanel.GetManager().GetScreenSize();
                dfTweenVector3 tween = lobbyCanvas_go.GetComponent<dfTweenVector3>();
                // Sets the canvas tween's end point one screen width to the left, e.g. (-1280, 0)
                // on a 1280-wide screen.
                tween.EndValue = new Vector2(-size.x, 0);
            }
            return instance;
       }
    }

    // Stops All Tween
    public void StopAllDFTween()
    {
        // Enter Tween
        dfLobbyTweenGroup.Tweens[0].Stop();
        dfLobbyTweenGroup.Tweens[1].Stop();
    }

    public void DFTweenMoveIn() {
		dfLobbyTweenGroup.Tweens[0].Play();
	}
	
	//left
	public void DFTweenMoveOut() {
		dfLobbyTweenGroup.Tweens[1].Play();
		
		StartCoroutine(vFunnelViewLobby());
	}
	
	private IEnumerator vFunnelViewLobby() {
		yield return new WaitForSeconds(0.3f);
		FunnelManager.Instance.GA_ViewTracking(GA.VIEW_LOBBY);
	}
}

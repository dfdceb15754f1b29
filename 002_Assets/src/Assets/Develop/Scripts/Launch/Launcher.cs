/*
 * Bootstraps the launch scene: Awake prepares ad data and funnel tracking and caps the frame rate
 * at 30. Start then records the launcher view, starts the launcher-to-login scene-switch timer and
 * replaces the scene with Login.
 */
using UnityEngine;

using DaikonForge.Tween;

public class Launcher : MonoBehaviour {
	private string[] transitionPrefab = new string[10] {
		"Transitions/SMPlainTransition",
		"Transitions/SMFadeTransition",
		"Transitions/SMBlindsTransition",
		"Transitions/SMNewspaperTransition",
		"Transitions/SMCartoonTransition",
		"Transitions/SMNinjaTransition",
		"Transitions/SMCinemaTransition",
		"Transitions/SMPixelateTransition",
		"Transitions/SMTetrisTransition",
		"Transitions/SMTilesTransition"
	};

	void Awake() {
		//AdManager Init
		AdManager.Instance.PreSetAdData();

		// Funnel Init
		FunnelManager.Instance.FunnelSet();
		
		Application.targetFrameRate = 30;

	}
	
	// Use this for initialization
	void Start () {

		FunnelManager.Instance.GA_ViewTracking(GA.VIEW_LAUNCHER);
		// The timer is started before the LoadLevel call, so the timed span includes the switch to
		// Login.
		FunnelManager.Instance.TimerActivity(true,"SceneSwitch_Time","LauncherToLogin",string.Empty);
		OnInit();

	}
	
	// Init Login Scene
	private void OnInit() {
		BaseCamp.Instance.LoadLevel("Login");
	}
}

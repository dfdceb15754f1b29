/*
 * Builds the game scene's object tree in code. RegisterGameScene registers GameScene under the
 * scene name "GameScene", along with builders for the game prefabs and sounds, each keyed by
 * resource path. GameScene creates the GameMain root and its managers, and fills their fields
 * through Set, which takes member names as strings. Prefab, Avatar and Award build the repeated
 * pieces, and Load fetches a prefab by path so managers receive it. CLAIMS and CLAIM_TEXTS are
 * read index by index, so their orders must match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Program
{
	/// <summary>
	/// The six prizes by object name, in the order used for the claim buttons and the win
	/// animations; CLAIM_TEXTS holds each prize's button caption at the same index.
	/// </summary>
	static readonly string[] CLAIMS = { "EarlyFive", "TopLine", "MiddleLine", "BottomLine", "FourCorner", "FullHouse" };
	static readonly string[] CLAIM_TEXTS = { "Early Five", "Top Line", "Middle Line", "Bottom Line", "Four Corners", "Full House" };

	static void RegisterGameScene()
	{
		// Each resource is registered as a lambda, so its object is built when that lambda is
		// called, not during registration.
		StandInPlayer.RegisterScene("GameScene", GameScene);
		// The ticket number, number cube and ball prefabs each get their script, which receives a
		// label under the member name it expects; the ball's label is a child, while the other two
		// pass their own root label.
		StandInPlayer.RegisterResource("Prefab/GamePrefab/TicketNum", () => Prefab<dfLabel>("TicketNum", label => Set(label.gameObject.AddComponent<TicketNumberCheck>(), "NumberLabel", label)));
		StandInPlayer.RegisterResource("Prefab/GamePrefab/NumCube", () => Prefab<dfLabel>("NumCube", label => Set(label.gameObject.AddComponent<NumCubeScript>(), "CubeNumLabel", label)));
		StandInPlayer.RegisterResource("Prefab/GamePrefab/Ball", () => Prefab<dfPanel>("Ball", ball => Set(ball.gameObject.AddComponent<BallPrefabScript>(), "BallNumLabel", Add<dfLabel>(ball, "BallNumLabel"))));
		StandInPlayer.RegisterResource("Prefab/GamePrefab/PlayerImg", () => Prefab<dfWebSprite>("PlayerImg", Avatar));
		StandInPlayer.RegisterResource("Prefab/GamePrefab/AwardInfo", () => Prefab<dfPanel>("AwardInfo", Award));
		// BroadCastLabel needs no parts, so its builder does nothing.
		StandInPlayer.RegisterResource("Prefab/GamePrefab/BroadCastMsg", () => Prefab<dfPanel>("BroadCastMsg", msg => msg.gameObject.AddComponent<BroadCastScript>()));
		StandInPlayer.RegisterResource("Prefab/GamePrefab/BroadCastLabel", () => Prefab<dfLabel>("BroadCastLabel", label => { }));
		// The coin gets a Rigidbody and a BoxCollider as well as its sprite.
		StandInPlayer.RegisterResource("Prefab/GamePrefab/Coin", () => Prefab<dfSprite>("Coin", coin =>
		{
			coin.SpriteName = "coin";
			coin.gameObject.AddComponent<Rigidbody>();
			coin.gameObject.AddComponent<BoxCollider>();
		}));
		// 98 clip paths: five fixed ones, one per number from "Voice/number_1" to
		// "Voice/number_90", and "Voice/play01ticket" to "Voice/play03ticket". Each is registered
		// with a "Sound/" prefix, for example "Sound/Voice/number_7".
		List<string> sounds = new List<string> { "Voice/youwon", "Voice/gameover", "Effect/switchPanel", "Effect/ballDrop", "Effect/lobbyclick2" };
		for (int i = 1; i <= 90; i++)
			sounds.Add("Voice/number_" + i);
		for (int i = 1; i <= 3; i++)
			sounds.Add("Voice/play0" + i + "ticket");
		foreach (string sound in sounds)
			StandInPlayer.RegisterResource("Sound/" + sound, () => new AudioClip());
	}

	/// <summary>
	/// Creates a GameObject with the given name and a T control on it, lets build add children and
	/// scripts, then returns the GameObject, which is what the registered builders hand out.
	/// </summary>
	static GameObject Prefab<T>(string name, Action<T> build) where T : dfControl
	{
		T control = new GameObject(name).AddComponent<T>();
		build(control);
		return control.gameObject;
	}

	/// <summary>
	/// Resources.Load returns null when nothing is found at path, and null passes the cast; a found
	/// object that is not a GameObject makes the cast throw.
	/// </summary>
	static GameObject Load(string path)
	{
		return (GameObject) Resources.Load(path);
	}

	/// <summary>
	/// Serves both the PlayerImg prefab and the user's own SelfImg, so each carries PlayerData with
	/// a base sprite and an arrow that starts hidden.
	/// </summary>
	static void Avatar(dfWebSprite avatar)
	{
		PlayerData data = avatar.gameObject.AddComponent<PlayerData>();
		Set(data, "mBasicSprite", Add<dfSprite>(avatar, "BasicSprite"));
		dfSprite arrow = Add<dfSprite>(avatar, "Arrow");
		arrow.IsVisible = false;
		Set(data, "mArrowSprite", arrow);
	}

	/// <summary>
	/// Serves both the AwardInfo prefab and the result panel's SelfInfo row. The award sprite
	/// starts hidden and carries StarSpriteController, whose AnimationPlay grows it in from zero
	/// size.
	/// </summary>
	static void Award(dfPanel row)
	{
		ResultInfoScript info = row.gameObject.AddComponent<ResultInfoScript>();
		dfSprite award = Add<dfSprite>(row, "AwardSprite");
		award.gameObject.AddComponent<StarSpriteController>();
		award.IsVisible = false;
		Set(info, "AwardSprite", award);
	}

	static void GameScene()
	{
		// The result and debug panels are added to this root beside GamePanel, not inside it.
		GameObject root = Root("GameMain");
		GameMain main = root.AddComponent<GameMain>();
		dfPanel game = Add<dfPanel>(root, "GamePanel");
		Set(main, "GamePanel", game);
		Set(main, "TicketNumPrefab", Load("Prefab/GamePrefab/TicketNum"));

		// the prizes and the table
		Add<GameIntroManager>(game, "GameIntroManager").gameObject.AddComponent<dfPanel>();

		// the avatars (the user's first), the player pop-up and its claim states
		PlayerInfoManager info = Add<dfPanel>(game, "PlayerInfo").gameObject.AddComponent<PlayerInfoManager>();
		Set(info, "PlayerImgPrefab", Load("Prefab/GamePrefab/PlayerImg"));
		dfWebSprite self = Add<dfWebSprite>(info, "SelfImg");
		// SelfImg gets the same PlayerData members as a PlayerImg prefab.
		Avatar(self);
		Set(info, "SelfImg", self);
		Set(info, "InfoScrollPanel", Add<dfScrollPanel>(info, "InfoScrollPanel"));
		dfPanel pop = Add<dfPanel>(info, "InfoPopPanel");
		pop.IsVisible = false;
		Set(info, "InfoPopPanel", pop);
		// Each pop-up label is named after the PlayerInfoManager member it fills.
		foreach (string name in new string[] { "NickName", "Level", "Money", "TickNum" })
			Set(info, name, Add<dfLabel>(pop, name));
		Set(info, "PlayerImg", Add<dfWebSprite>(pop, "PlayerImg"));
		Set(info, "PopDefaultImg", Add<dfSprite>(pop, "PopDefaultImg"));
		List<dfLabel> states = new List<dfLabel>();
		// Two of these names differ from CLAIMS (MidLine, FourCorners), but the list keeps the
		// same prize order.
		foreach (string name in new string[] { "EarlyFive", "TopLine", "MidLine", "BottomLine", "FourCorners", "FullHouse" })
			states.Add(Add<dfLabel>(pop, name));
		Set(info, "ClaimStateGroup", states);

		// the current ball and its countdown, the last six, the number view 1-90 and the switch between them
		dfPanel state = Add<dfPanel>(game, "GameState");
		GameStateManager stateManager = state.gameObject.AddComponent<GameStateManager>();
		Set(stateManager, "GameStatePanel", state);
		Set(stateManager, "BallPreFab", Load("Prefab/GamePrefab/Ball"));
		Set(stateManager, "NumCubePreFab", Load("Prefab/GamePrefab/NumCube"));
		Set(stateManager, "TimeSprite", Add<dfRadialSprite>(state, "TimeSprite"));
		Set(stateManager, "NowBallLabel", Add<dfLabel>(state, "NowBallLabel"));
		dfPanel pools = Add<dfPanel>(state, "BallPools");
		Set(stateManager, "BallPools", pools);
		Set(stateManager, "BallPoolContent", Add<dfSprite>(pools, "BallPoolContent"));
		dfPanel numbers = Add<dfPanel>(state, "NumHandlePanel");
		// The 1-90 number view starts hidden, so the ball view shows first.
		numbers.IsVisible = false;
		Set(stateManager, "NumHandlePanel", numbers);
		Set(stateManager, "NumCubePanel", Add<dfPanel>(numbers, "NumCubePanel"));
		Set(stateManager, "SwitchButton", Button<dfButton>(state, "SwitchButton", "Switch"));
		dfLabel nick = Add<dfLabel>(state, "AvatarMsgNickLabel");
		// The avatar message label starts hidden, and its description label is created as its
		// child.
		nick.IsVisible = false;
		Set(stateManager, "AvatarMsgNickLabel", nick);
		Set(stateManager, "AvatarMsgDescriptLabel", Add<dfLabel>(nick, "AvatarMsgDescriptLabel"));

		// the tickets
		Set(main, "TicketPanel", Add<dfPanel>(game, "TicketPanel"));
		Set(main, "TicketSwitchButton", Button<dfButton>(game, "TicketSwitchButton", "Next Ticket"));
		Set(main, "TicketIndexLabel", Add<dfLabel>(game, "TicketIndexLabel"));

		// the prize buttons and the win animation over each
		ClaimManager claims = Add<ClaimManager>(game, "ClaimManager");
		claims.gameObject.AddComponent<dfPanel>();
		claims.ButtonList = new List<dfButton>();
		// Button i is named CLAIMS[i] and captioned CLAIM_TEXTS[i], so index i in ButtonList is
		// prize i.
		for (int i = 0; i < 6; i++)
			claims.ButtonList.Add(Button<dfButton>(claims, CLAIMS[i], CLAIM_TEXTS[i]));
		AnimationManager animations = Add<dfPanel>(game, "AnimationManager").gameObject.AddComponent<AnimationManager>();
		for (int i = 0; i < 6; i++)
		{
			// Example for i = 1: a sprite named "TopLineClaim", stored on AnimationManager as
			// TopLineClaimSprite, whose ClaimSprite shows "pic_lottery_TopLine".
			dfSprite sprite = Add<dfSprite>(animations, CLAIMS[i] + "Claim");
			AnimationObjectScript script = sprite.gameObject.AddComponent<AnimationObjectScript>();
			Set(script, "AnimationObject", sprite);
			Set(script, "MoneyPrefab", Load("Prefab/GamePrefab/Coin"));
			foreach (string name in new string[] { "ClaimSprite", "HoleSprite" })
			{
				dfSprite hidden = Add<dfSprite>(sprite, name);
				hidden.IsVisible = false;
				Set(script, name, hidden);
			}
			Set(animations, CLAIMS[i] + "ClaimSprite", sprite);
			// Must follow the loop above, since ClaimSprite is read back from the script only
			// after Set has filled it.
			script.ClaimSprite.SpriteName = "pic_lottery_" + CLAIMS[i];
		}
		dfPanel finish = Add<dfPanel>(animations, "FinishAnimationContent");
		Set(animations, "FinishAnimationContent", finish);
		// Pairs of object name and text, read two at a time, so the length must stay even: Title1
		// shows "Game", Title2 "Over" and LoadingLabel "Calculating...".
		string[] titles = { "Title1", "Game", "Title2", "Over", "LoadingLabel", "Calculating..." };
		for (int i = 0; i < titles.Length; i += 2)
		{
			dfLabel label = Add<dfLabel>(finish, titles[i]);
			label.Text = titles[i + 1];
			label.IsVisible = false;
			Set(animations, titles[i], label);
		}
		dfSprite loading = Add<dfSprite>(finish, "CalculatingLoadingSprite");
		dfSprite spinner = Add<dfSprite>(loading, "Spinner");
		spinner.IsVisible = false;
		// LoadingScript receives the hidden spinner under the calculating sprite as
		// mLoadingSprite.
		Set(loading.gameObject.AddComponent<LoadingScript>(), "mLoadingSprite", spinner);
		Set(animations, "CalculatingLoadingSprite", loading);

		// broadcasts
		BroadCastManager broadcasts = Add<dfPanel>(game, "BroadCastManager").gameObject.AddComponent<BroadCastManager>();
		dfScrollPanel scroll = Add<dfScrollPanel>(broadcasts, "BroadCastPanel");
		// BroadCastManager's fields are public and are set directly rather than through Set.
		broadcasts.mBroadCastPanel = scroll;
		broadcasts.mBroadCastContent = Add<dfPanel>(scroll, "BroadCastContent");
		broadcasts.mMsgPrefab = Load("Prefab/GamePrefab/BroadCastMsg");
		broadcasts.mMsgLabelPrefab = Load("Prefab/GamePrefab/BroadCastLabel");

		// the voice and effect volumes
		SettingManager settings = Add<dfPanel>(game, "SettingManager").gameObject.AddComponent<SettingManager>();
		foreach (string kind in new string[] { "Voice", "Effect" })
		{
			dfProgressBar bar = Add<dfProgressBar>(settings, kind + "Bar");
			bar.ActAsSlider = true;
			Set(settings, kind + "Bar", bar);
			Set(settings, kind + "Dot", Add<dfSprite>(bar, kind + "Dot"));
			// VolumeControl is found by its assembly-qualified name. kind must match a
			// SoundTypeEnum member, because Enum.Parse throws on an unknown name; "Voice" gives
			// SoundTypeEnum.Voice.
			Set(bar.gameObject.AddComponent(Type.GetType("VolumeControl, Assembly-CSharp")), "soundsTypeEnum", Enum.Parse(typeof(SoundTypeEnum), kind));
		}

		// the result, over the game
		dfPanel result = Add<dfPanel>(root, "ResultPanel");
		ResultManager resultManager = result.gameObject.AddComponent<ResultManager>();
		Set(resultManager, "ResultPanel", result);
		Set(resultManager, "AwardInfoPrefab", Load("Prefab/GamePrefab/AwardInfo"));
		dfPanel selfInfo = Add<dfPanel>(result, "SelfInfo");
		// Built by Award like each AwardInfo row, so the user's line has the same hidden star.
		Award(selfInfo);
		Set(resultManager, "SelfInfoSprite", selfInfo);
		Set(resultManager, "AwardListPanel", Add<dfPanel>(result, "AwardListPanel"));
		Set(resultManager, "SecLabel", Add<dfLabel>(result, "SecLabel"));
		Set(resultManager, "BackLobbyBtn", Button<dfButton>(result, "BackLobbyBtn", "Back to Lobby"));

		// Shift+D: the debug console
		dfPanel debug = Add<dfPanel>(root, "DebugPanel");
		// Starts hidden; DebugMain's fields are public and are set directly.
		debug.IsVisible = false;
		DebugMain debugMain = debug.gameObject.AddComponent<DebugMain>();
		debugMain.contentText = Add<dfRichTextLabel>(debug, "Content");
		debugMain.inputText = Add<dfTextbox>(debug, "Input");
		debugMain.sendMsgButton = Button<dfButton>(debug, "Send", "Send");
		debugMain.clearTextButton = Button<dfButton>(debug, "Clear", "Clear");
		debugMain.closeButton = Button<dfButton>(debug, "Close", "Close");
	}
}

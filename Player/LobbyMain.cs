/*
 * Builds the lobby in code. RegisterLobby registers the lobby music and one builder per lobby
 * prefab path. LobbyMainParts fills a given root with LobbyMain, the sliding canvas that holds the
 * top and bottom bars, and the pop-up layer. Each builder makes a new object tree whose child
 * names are the ones the lobby scripts look up, and many controls start hidden until a script
 * shows them. Scripts receive references either directly or through Set, which takes the member
 * name as a string.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Program
{
	// the lobby's pop-ups and panels, and its music
	static void RegisterLobby()
	{
		StandInPlayer.RegisterResource("Sound/Music/GameMix", () => new AudioClip());
		StandInPlayer.RegisterResource("Prefab/CommonPrefabs/SimpleDialogPanel", SimpleDialogPanel);
		StandInPlayer.RegisterResource("Prefab/CommonPrefabs/CommonDialogPanel", CommonDialogPanel);
		StandInPlayer.RegisterResource("Prefab/LobbyPrefab/DailyBonusPanel", DailyBonusPanel);
		StandInPlayer.RegisterResource("Prefab/LobbyPrefab/BigBannerPanel", BigBannerPanel);
		StandInPlayer.RegisterResource("Prefab/LobbyPrefab/InfosPanel", InfosPanel);
		StandInPlayer.RegisterResource("Prefab/LobbyPrefab/GameSettingsPanel", GameSettingsPanel);
		// Both field rows share one builder; the type argument decides whether the content child
		// is a label or a textbox.
		StandInPlayer.RegisterResource("Prefab/LobbyPrefab/SettingsProfile/DataFields", () => Fields<dfLabel>("DataFields"));
		StandInPlayer.RegisterResource("Prefab/LobbyPrefab/SettingsProfile/DataInputFields", () => Fields<dfTextbox>("DataInputFields"));
		StandInPlayer.RegisterResource("Prefab/LobbyPrefab/SettingsProfile/DataPhotoFields", DataPhotoFields);
		StandInPlayer.RegisterResource("Prefab/LobbyPrefab/SettingsGame/SoundOptionFields", SoundOptionFields);
		StandInPlayer.RegisterResource("Prefab/LobbyPrefab/SettingsGame/GameOptionFields", GameOptionFields);
		StandInPlayer.RegisterResource("Prefab/LobbyPrefab/InviteCodePanel", InviteCodePanel);
		StandInPlayer.RegisterResource("Prefab/LobbyPrefab/GetChipsPanel", GetChipsPanel);
		StandInPlayer.RegisterResource("Prefab/LobbyPrefab/RankPanel", RankPanel);
	}

	// LobbyMain, the top and bottom panels on the canvas that slides away for a panel, the pop-up layer
	static partial void LobbyMainParts(GameObject root)
	{
		// WebViewsUpload is on the root, and LobbyMain is added under the same root. After a photo
		// upload, WebViewsUpload's GetComponentInChildren<LobbyMain>() can therefore reach this
		// LobbyMain and refresh it.
		root.AddComponent<WebViewsUpload>();
		LobbyMain main = Add<LobbyMain>(root, "LobbyMain");
		// The pop-up layer is a sibling of the canvas, so it keeps its place while the canvas
		// tweens move; TopPanel and BottomPanel both receive it as PopPanel_go.
		dfPanel pop = Add<dfPanel>(root, "PopPanel");
		dfPanel canvas = Add<dfPanel>(root, "LobbyCanvas");
		// LobbyMain receives the canvas and the pop-up layer as GameObjects, and the bubble
		// factory panel sits on the canvas.
		Set(main, "LobbyPanel_go", canvas.gameObject);
		Set(main, "PopPanel_go", pop.gameObject);
		Set(main, "bubbleFactory", Add<dfPanel>(canvas, "BubbleFactory"));
		dfTweenGroup group = canvas.gameObject.AddComponent<dfTweenGroup>();
		// Two 0.3 second tweens on RelativePosition: the first moves the canvas from x = 0 to x =
		// -1280, the second brings it back from -1280 to 0.
		foreach (Vector3 start in new Vector3[] { Vector3.zero, new Vector3(-1280, 0, 0) })
		{
			dfTweenVector3 tween = canvas.gameObject.AddComponent<dfTweenVector3>();
			tween.TargetComponent = canvas;
			tween.TargetMember = "RelativePosition";
			tween.StartValue = start;
			tween.EndValue = start == Vector3.zero ? new Vector3(-1280, 0, 0) : Vector3.zero;
			tween.Length = 0.3f;
			group.Tweens.Add(tween);
		}

		dfPanel top = Add<dfPanel>(canvas, "TopPanel");
		TopPanel topPanel = top.gameObject.AddComponent<TopPanel>();
		Set(topPanel, "TopPanel_go", top.gameObject);
		Set(topPanel, "PopPanel_go", pop.gameObject);
		// The top buttons are handed over as GameObjects, matching the *_go member names.
		Set(topPanel, "InviteCodeButton_go", Button<dfButton>(top, "InviteCodeButton", "Invite Code").gameObject);
		Set(topPanel, "FanPageButton_go", Button<dfButton>(top, "FanPageButton", "Fan Page").gameObject);
		dfButton settings = Button<dfButton>(top, "GameSettingButton", "Settings");
		Set(topPanel, "GameSettingButton_go", settings.gameObject);
		dfPanel banner = Add<dfPanel>(top, "InAppBanner");
		// InAppBanner gets the texture sprite it shows, and also the settings button as
		// mGameSetting.
		InAppBanner inApp = banner.gameObject.AddComponent<InAppBanner>();
		Set(inApp, "mInAppTexture", Add<dfTextureSprite>(banner, "BannerTexture"));
		Set(inApp, "mGameSetting", settings);

		dfPanel bottom = Add<dfPanel>(canvas, "BottomPanel");
		BottomPanel bottomPanel = bottom.gameObject.AddComponent<BottomPanel>();
		Set(bottomPanel, "PopPanel_go", pop.gameObject);
		// The infos button has no caption; it carries the default and web photos and the EXP bar
		// as children.
		dfButton infos = Add<dfButton>(bottom, "InfosButton");
		Add<dfSprite>(infos, "DefaultGraphPhoto");
		Add<dfWebSprite>(infos, "WebGraphPhoto");
		Add<dfProgressBar>(infos, "EXPbar");
		Set(bottomPanel, "InfosButton_go", infos.gameObject);
		// ChipsButton has no caption, unlike the other bottom buttons.
		Set(bottomPanel, "ChipsButton_go", Add<dfButton>(bottom, "ChipsButton").gameObject);
		dfButton getChips = Button<dfButton>(bottom, "GetChipsButton", "Get Chips");
		Set(bottomPanel, "GetChipsButton_go", getChips.gameObject);
		Set(bottomPanel, "RankButton_go", Button<dfButton>(bottom, "RankButton", "Rank").gameObject);
		// ShineEffect gets the Get Chips button as its corner target, its own panel, and a child
		// Shine sprite.
		dfPanel shine = Add<dfPanel>(bottom, "ShineEffect");
		ShineEffect effect = shine.gameObject.AddComponent<ShineEffect>();
		Set(effect, "dfCornerTarget", getChips);
		Set(effect, "dfShineEffect", shine);
		Set(effect, "dfShineObject", Add<dfSprite>(shine, "Shine"));
	}

	// a message or a loading line (Button1) and up to one more choice; DialogManager.SimpleMessage and friends
	static GameObject SimpleDialogPanel()
	{
		// Button1 and Button2 get no captions here, and the loading sprite starts hidden.
		dfPanel panel = new GameObject("SimpleDialogPanel").AddComponent<dfPanel>();
		Add<dfSprite>(panel, "LightBoxBG");
		dfPanel main = Add<dfPanel>(panel, "MainPanel");
		Add<dfButton>(main, "Button1");
		Add<dfButton>(main, "Button2");
		Add<dfSprite>(panel, "loading").IsVisible = false;
		return panel.gameObject;
	}

	// DialogManager.DialogShow: title, rich text and the buttons the caller names
	static GameObject CommonDialogPanel()
	{
		// Every button starts hidden, so only the ones a dialog turns on appear; only CloseButton
		// has a caption, "X".
		dfPanel panel = new GameObject("CommonDialogPanel").AddComponent<dfPanel>();
		dfPanel main = Add<dfPanel>(panel, "MainPanel");
		Add<dfLabel>(main, "Title");
		Add<dfRichTextLabel>(main, "DialogContent");
		Button<dfButton>(main, "CloseButton", "X").IsVisible = false;
		Add<dfButton>(main, "Button1").IsVisible = false;
		Add<dfButton>(main, "Button2").IsVisible = false;
		return panel.gameObject;
	}

	// two boxes to pick from; the chips stack, the award light and the close button show after the pick
	static GameObject DailyBonusPanel()
	{
		dfPanel panel = new GameObject("DailyBonusPanel").AddComponent<dfPanel>();
		// DayilyBonusMain and DropGoldTween share the root object, and their public fields are
		// assigned directly.
		DayilyBonusMain bonus = panel.gameObject.AddComponent<DayilyBonusMain>();
		DropGoldTween gold = panel.gameObject.AddComponent<DropGoldTween>();
		dfPanel main = Add<dfPanel>(panel, "MainPanel");
		bonus.MainPanel = main;
		bonus.StatLabel = Add<dfLabel>(main, "StatLabel");
		bonus.Box1 = Add<dfSprite>(main, "Gift_1");
		bonus.Box2 = Add<dfSprite>(main, "Gift_2");
		bonus.Star1 = Add<dfSprite>(main, "Star1");
		bonus.AwardLight = Add<dfSprite>(main, "AwardLight");
		Add<dfSprite>(bonus.AwardLight, "Lights");
		bonus.MoneyStack1 = Add<dfSprite>(main, "MoneyStack1");
		bonus.MoneyStack2 = Add<dfSprite>(main, "MoneyStack2");
		bonus.MoneyLabel1 = Add<dfLabel>(bonus.MoneyStack1, "MoneyLabel1");
		bonus.MoneyLabel2 = Add<dfLabel>(bonus.MoneyStack2, "MoneyLabel2");
		// Each gold list holds a single sprite, which is a child of its money stack.
		gold.GoldList1 = new List<dfSprite> { Add<dfSprite>(bonus.MoneyStack1, "Gold1") };
		gold.GoldList2 = new List<dfSprite> { Add<dfSprite>(bonus.MoneyStack2, "Gold2") };
		bonus.CloseButton = Button<dfButton>(main, "CloseButton", "Close");
		bonus.LoadingSprite = Add<dfSprite>(main, "LoadingSprite");
		// The message, both gifts and the star show at once; the others wait hidden.
		foreach (dfControl c in new dfControl[] { bonus.AwardLight, bonus.MoneyStack1, bonus.MoneyStack2, bonus.CloseButton, bonus.LoadingSprite })
			c.IsVisible = false;
		return panel.gameObject;
	}

	// the banner's picture is loaded into BannerContainer; the message and the close button come with the pop-up
	static GameObject BigBannerPanel()
	{
		// BannerContainer is the transform of a hidden web sprite, not a panel; the close button
		// also starts hidden.
		dfPanel panel = new GameObject("BigBannerPanel").AddComponent<dfPanel>();
		BigBanner banner = panel.gameObject.AddComponent<BigBanner>();
		banner.MainPanel = Add<dfPanel>(panel, "MainPanel");
		banner.BannerPanel = Add<dfPanel>(banner.MainPanel, "BannerPanel");
		dfWebSprite picture = Add<dfWebSprite>(banner.BannerPanel, "Banner");
		picture.IsVisible = false;
		banner.BannerContainer = picture.transform;
		banner.msgLabel = Add<dfLabel>(banner.BannerPanel, "Message");
		banner.LoadingSprite = Add<dfSprite>(banner.BannerPanel, "LoadingSprite");
		banner.CloseButton = Button<dfButton>(banner.MainPanel, "CloseButton", "Close");
		banner.CloseButton.IsVisible = false;
		return panel.gameObject;
	}

	// the profile: InfosData fills the labels; MainPanel's two tweens slide it in and out
	static GameObject InfosPanel()
	{
		dfPanel panel = new GameObject("InfosPanel").AddComponent<dfPanel>();
		Add<dfPanel>(panel, "CloseClickPanel");
		dfPanel main = Add<dfPanel>(panel, "MainPanel");
		dfTweenGroup group = main.gameObject.AddComponent<dfTweenGroup>();
		// Each value is a start y: 720 gives a tween from 720 to 0, and 0 gives one from 0 to 720,
		// each lasting 0.3 seconds.
		foreach (float y in new float[] { 720, 0 })
		{
			dfTweenVector3 tween = main.gameObject.AddComponent<dfTweenVector3>();
			tween.TargetComponent = main;
			tween.TargetMember = "RelativePosition";
			tween.StartValue = new Vector3(0, y, 0);
			tween.EndValue = new Vector3(0, 720 - y, 0);
			tween.Length = 0.3f;
			group.Tweens.Add(tween);
		}
		Button<dfButton>(main, "BackButton", "Back");
		// The five data labels, the EXP bar and both photos are left empty here.
		foreach (string name in new string[] { "NickDataLabel", "IDDataLabel", "LVDataLabel", "ChipsDataLabel", "AchievementDataLabel" })
			Add<dfLabel>(main, name);
		Add<dfProgressBar>(main, "EXPbar");
		Add<dfSprite>(main, "DefaultGraphPhoto");
		Add<dfWebSprite>(main, "WebGraphPhoto");
		Add<dfPanel>(main, "EditPhotoPanel");
		// The edit label is the only one with text.
		Add<dfLabel>(main, "PhotoEditLabel").Text = "Edit photo";
		return panel.gameObject;
	}

	// settings: the profile and game pages (filled with the Settings* prefabs), the tabs, and the report's web view
	static GameObject GameSettingsPanel()
	{
		dfPanel panel = new GameObject("GameSettingsPanel").AddComponent<dfPanel>();
		dfPanel main = Add<dfPanel>(panel, "MainPanel");
		Button<dfButton>(main, "BackButton", "Back");
		// Profile and Game are on the tabstrip, whose TabPages is TabContainer; Report is a
		// separate button in MainPanel, outside the tabstrip.
		dfTabstrip tabs = Add<dfTabstrip>(main, "Tabstrip");
		Button<dfButton>(tabs, "ProfileTab", "Profile");
		Button<dfButton>(tabs, "GameTab", "Game");
		Button<dfButton>(main, "ReportTab", "Report");
		dfPanel pages = Add<dfPanel>(main, "TabContainer");
		tabs.TabPages = pages;
		// The profile and game pages each get a ScrollPanel child.
		Add<dfScrollPanel>(Add<dfPanel>(pages, "ProfilePage"), "ScrollPanel");
		Add<dfScrollPanel>(Add<dfPanel>(pages, "GamePage"), "ScrollPanel");
		// The report page's web view panel carries IxvirexWebView.
		Add<dfPanel>(Add<dfPanel>(pages, "ReportPage"), "WebViewPanel").gameObject.AddComponent<IxvirexWebView>();
		return panel.gameObject;
	}

	// a profile line: title, content (a label, or the nickname's textbox) and a button
	static GameObject Fields<T>(string name) where T : dfControl
	{
		dfPanel panel = new GameObject(name).AddComponent<dfPanel>();
		Add<dfLabel>(panel, "TitleLabel");
		// The content child is named ContentLabel even when T is dfTextbox, so DataFields and
		// DataInputFields share the same child names.
		Add<T>(panel, "ContentLabel");
		Add<dfButton>(panel, "FieldsButton");
		return panel.gameObject;
	}

	/// <summary>
	/// Same layout as Fields, except that a default photo and a web photo take the content's place.
	/// </summary>
	static GameObject DataPhotoFields()
	{
		dfPanel panel = new GameObject("DataPhotoFields").AddComponent<dfPanel>();
		Add<dfLabel>(panel, "TitleLabel");
		Add<dfSprite>(panel, "DefaultPhoto");
		Add<dfWebSprite>(panel, "WebPhoto");
		Add<dfButton>(panel, "FieldsButton");
		return panel.gameObject;
	}

	// a volume bar: a touch sets it; its VolumeControl (internal to the game) passes the value to the sounds
	static GameObject SoundOptionFields()
	{
		dfPanel panel = new GameObject("SoundOptionFields").AddComponent<dfPanel>();
		Add<dfLabel>(panel, "TitleLabel");
		dfProgressBar bar = Add<dfProgressBar>(panel, "SoundControlBar");
		bar.ActAsSlider = true;
		// The bar is 300 by 20 and its control ball 20 by 20.
		bar.Size = new Vector2(300, 20);
		// VolumeControl is looked up by name in LobbyMain's assembly instead of being named as a
		// type.
		bar.gameObject.AddComponent(typeof(LobbyMain).Assembly.GetType("VolumeControl"));
		Add<dfSprite>(bar, "ControlBallSprite").Size = new Vector2(20, 20);
		return panel.gameObject;
	}

	static GameObject GameOptionFields()
	{
		dfPanel panel = new GameObject("GameOptionFields").AddComponent<dfPanel>();
		// A checkbox with a CheckBG sprite as its child.
		Add<dfSprite>(Add<dfCheckbox>(panel, "Checkbox"), "CheckBG");
		return panel.gameObject;
	}

	static GameObject InviteCodePanel()
	{
		// MainPanel, BackButton, SendButton, CodeTextbox and MyCodeLabel are the names
		// InviteCode.Start looks up, MainPanel under the panel and the rest under MainPanel;
		// renaming any of them makes Start fail.
		dfPanel panel = new GameObject("InviteCodePanel").AddComponent<dfPanel>();
		dfPanel main = Add<dfPanel>(panel, "MainPanel");
		Button<dfButton>(main, "BackButton", "Back");
		Add<dfLabel>(main, "MyCodeLabel");
		Add<dfTextbox>(main, "CodeTextbox");
		Button<dfButton>(main, "SendButton", "Send");
		return panel.gameObject;
	}

	// the purchase page: the chips and the billing web view (its ad and purchase buttons are hidden by GetChips)
	static GameObject GetChipsPanel()
	{
		dfPanel panel = new GameObject("GetChipsPanel").AddComponent<dfPanel>();
		dfPanel main = Add<dfPanel>(panel, "MainPanel");
		Button<dfButton>(main, "BackButton", "Back");
		Add<dfLabel>(main, "ChipsLabel");
		// Two "Free Chips" buttons, red and yellow, share the same caption.
		Button<dfButton>(main, "FreeChipsRedButton", "Free Chips");
		Button<dfButton>(main, "FreeChipsYellowButton", "Free Chips");
		Button<dfButton>(main, "PurchaseButton", "Purchase");
		Add<dfPanel>(main, "WebViewPanel").gameObject.AddComponent<IxvirexPurchase>();
		return panel.gameObject;
	}

	// the ranks: a button a prize, and one WeeklyRankItem tile in the scroll panel that Virtualize copies
	static GameObject RankPanel()
	{
		dfPanel panel = new GameObject("RankPanel").AddComponent<dfPanel>();
		dfPanel main = Add<dfPanel>(panel, "MainPanel");
		Button<dfButton>(main, "BackButton", "Back");
		Add<dfLabel>(main, "TitleWonLabel");
		// Prize buttons are captioned with their plain names and created in this order, which
		// differs from the CLAIMS order.
		foreach (string prize in new string[] { "EarlyFive", "FourCorner", "TopLine", "MiddleLine", "BottomLine", "FullHouse" })
			Button<dfButton>(main, prize + "Button", prize);
		// The list sits inside the LightBoxBG sprite, and WeeklyRankItem's control member is the
		// tile panel itself.
		dfScrollPanel list = Add<dfScrollPanel>(Add<dfSprite>(main, "LightBoxBG"), "ScrollPanel");
		dfPanel tile = Add<dfPanel>(list, "WeeklyRankItem");
		Set(tile.gameObject.AddComponent<WeeklyRankItem>(), "control", tile);
		return panel.gameObject;
	}
}

/*
 * Builds the lobby's scratch-card feature and registers two resources for it: a coin with a
 * Rigidbody and a solid grey 768x512 cover texture. ScratchCardParts builds a hidden full-screen
 * LotteryCard panel. That panel holds a progress canvas of five six-day weeks and a hidden scratch
 * canvas with the card. The method then hands the controls to ScratchCardManager, ProgressLogic,
 * ScratchLogic and the smaller scripts, under named members, through Set. Every position assumes a
 * 1280x720 screen, with the card's top-left corner at (256, 104).
 */
using System.Collections.Generic;
using DaikonForge.Tween.Components;
using UnityEngine;

public static partial class Program
{
	// the coin that falls on a prize, and the scratch card's cover (opaque, so the code reads it as not yet scratched)
	static void RegisterScratchCard()
	{
		// Each load builds a new coin object rather than sharing one.
		StandInPlayer.RegisterResource("Prefab/GSCoinOther", () =>
		{
			GameObject coin = new GameObject("GSCoinOther");
			coin.AddComponent<Rigidbody>();
			return coin;
		});
		StandInPlayer.RegisterResource("Textures/LotteryCard/bg_scratch_card_02", () =>
		{
			// All 768 x 512 = 393,216 pixels get the same opaque grey, and the size matches the
			// card's 768x512 area.
			Texture2D cover = new Texture2D(768, 512);
			for (int x = 0; x < cover.width; x++)
				for (int y = 0; y < cover.height; y++)
					cover.SetPixel(x, y, new Color(0.7f, 0.7f, 0.7f, 1f));
			return cover;
		});
	}

	// the lobby's scratch card: its tip, the progress of 30 days, the card and the cameras that scratch it
	static partial void ScratchCardParts(GameObject root)
	{
		// Both cameras sit directly under the root. ScratchLogic receives the UI camera, the mask
		// camera's object and its Camera at the end of this method.
		Camera uiCamera = new GameObject("UI Camera").AddComponent<Camera>();
		uiCamera.transform.parent = root.transform;
		GameObject maskCamera = new GameObject("MaskCamera");
		maskCamera.transform.parent = root.transform;
		Camera mask = maskCamera.AddComponent<Camera>();
		// The eraser material gets only an 80x80 texture; nothing else is set on it.
		Set(maskCamera.AddComponent<MaskCamera>(), "mEraserMaterial", new Material { mainTexture = new Texture2D(80, 80) });

		dfPanel lotteryCard = Add<dfPanel>(root, "LotteryCard");
		// The panel covers the whole 1280x720 screen and starts hidden. The tip button and
		// LobbyMain both receive this same panel.
		lotteryCard.Size = new Vector2(1280, 720);
		lotteryCard.IsVisible = false;
		ScratchCardManager manager = lotteryCard.gameObject.AddComponent<ScratchCardManager>();
		dfPanel content = Add<dfPanel>(lotteryCard, "Content");
		dfPanel progressCanvas = Add<dfPanel>(content, "ProgressCanvas");
		dfPanel scratchCanvas = Add<dfPanel>(content, "ScratchCanvas");
		// Only the scratch canvas starts hidden, so opening the card shows the progress view
		// first.
		scratchCanvas.IsVisible = false;
		Set(manager, "mProgressCanvas", progressCanvas);
		Set(manager, "mScratchcanvas", scratchCanvas);
		dfSprite printing = Add<dfSprite>(content, "Printing");
		printing.IsVisible = false;
		// LoadingScript sits on the printing sprite and gets its child Spinner; both stay hidden
		// with their parent.
		Set(printing.gameObject.AddComponent<LoadingScript>(), "mLoadingSprite", Add<dfSprite>(printing, "Spinner"));
		Set(manager, "mPrintingSprite", printing);

		ScratchTipScript tip = Button<dfButton>(root.transform, "ScratchCardTip", "Scratch Card").gameObject.AddComponent<ScratchTipScript>();
		// mScratchTip is the tip button created just above, found on its own object.
		Set(tip, "mScratchTip", tip.GetComponent<dfControl>());
		Set(tip, "mLotteryCard", lotteryCard);
		Set(tip, "mScratchCardNumLabel", Add<dfLabel>(tip, "CardNum"));
		LobbyMain lobby = root.GetComponentInChildren<LobbyMain>();
		// If no LobbyMain exists under the root yet, this link is skipped without error.
		if (lobby != null) Set(lobby, "mScratchCardObject", lotteryCard.gameObject);

		// the progress: five weeks of six days
		ProgressLogic progress = progressCanvas.gameObject.AddComponent<ProgressLogic>();
		dfScrollPanel weeks = Add<dfScrollPanel>(progressCanvas, "Weeks");
		Set(progress, "mProgressScrollPanel", weeks);
		var weekList = new List<WeekProgressScript>();
		for (int w = 0; w < 5; w++)
		{
			dfPanel week = Add<dfPanel>(weeks, "Week" + (w + 1));
			week.Size = new Vector2(900, 120);
			WeekProgressScript weekScript = week.gameObject.AddComponent<WeekProgressScript>();
			var days = new List<WeekDayScript>();
			for (int d = 0; d < 6; d++)
			{
				// Days are numbered 1 to 30 across the weeks. For example, week 3 (w=2) day 4
				// (d=3) is Day 2*6+3+1 = 16.
				dfSprite day = Add<dfSprite>(week, "Day" + (w * 6 + d + 1));
				// The six days sit 150 apart, at x = 0, 150, … 750 inside the 900-wide week.
				day.RelativePosition = new Vector3(d * 150, 0, 0);
				WeekDayScript dayScript = day.gameObject.AddComponent<WeekDayScript>();
				Set(dayScript, "mSelfSprite", day);
				Set(dayScript, "mBackSprite", Add<dfSprite>(day, "Back"));
				Set(dayScript, "mCheckSprite", Add<dfSprite>(day, "Checked"));
				dfSprite todayCards = Add<dfSprite>(day, "TodayCards");
				Set(dayScript, "mTodayHasCardSprite", todayCards);
				Set(dayScript, "mTodayHasCardLabel", Add<dfLabel>(todayCards, "Cards"));
				Set(dayScript, "mNormalLabel", Add<dfLabel>(day, "Date"));
				Set(dayScript, "mHasCardLabel", Add<dfLabel>(day, "Cards"));
				Set(dayScript, "mTodayLabel", Add<dfLabel>(day, "Today"));
				days.Add(dayScript);
			}
			// Each week gets its own list of six day scripts, and ProgressLogic gets the five
			// weeks in order.
			Set(weekScript, "mProgressContent", days);
			weekList.Add(weekScript);
		}
		Set(progress, "mWeekList", weekList);
		Set(progress, "mScratchButton", Button<dfButton>(progressCanvas, "Scratch", "Scratch"));
		Set(progress, "mCloseButton", Button<dfButton>(progressCanvas, "Close", "Close"));
		Set(progress, "mQAButton", Button<dfButton>(progressCanvas, "QA", "?"));
		dfSprite qa = Add<dfSprite>(progressCanvas, "QASprite");
		qa.IsVisible = false;
		Set(progress, "mQASprite", qa);
		Set(progress, "mQABack", Add<dfSprite>(qa, "QABack"));
		Set(progress, "mCommonLabel", Add<dfLabel>(progressCanvas, "Message"));
		Set(progress, "mHowMuchCard", Add<dfLabel>(progressCanvas, "CardNum"));
		dfLabel noCard = Add<dfLabel>(progressCanvas, "NoCardTip");
		noCard.IsVisible = false;
		Set(progress, "mNoCardTipLabel", noCard);
		dfSprite tipSprite = Add<dfSprite>(progressCanvas, "Tip");
		tipSprite.IsVisible = false;
		Add<dfLabel>(tipSprite, "TipText");
		Set(progress, "mTipSprite", tipSprite);
		// PopAnimation builds a separate pop-up for each canvas, so the progress view and the card
		// each have their own.
		Set(progress, "mAnimationSprite", PopAnimation(progressCanvas, "CardsAnimation"));

		// the card: six reward areas on a 768x512 cover in the middle of the screen
		ScratchLogic scratch = scratchCanvas.gameObject.AddComponent<ScratchLogic>();
		scratchCanvas.gameObject.AddComponent<CoinManager>();
		dfPanel card = Add<dfPanel>(scratchCanvas, "Card");
		// The card is centred: (1280 − 768) / 2 = 256 and (720 − 512) / 2 = 104. The same origin
		// is used below for the reward screen points and the corners.
		card.RelativePosition = new Vector3(256, 104, 0);
		card.Size = new Vector2(768, 512);
		Set(scratch, "mPanGesture", card.gameObject.AddComponent<dfPanGesture>());
		Set(scratch, "mLotteryPanel", card);
		Set(scratch, "mRootPanel", lotteryCard);
		Set(scratch, "mLotteryIndex", 2);
		var rewards = new List<Transform>();
		for (int i = 0; i < 6; i++)
		{
			dfSprite area = Add<dfSprite>(card, "Reward" + (i + 1));
			// Areas form two rows of three, spaced 224 across and 200 down. For Reward5 (i=4), the
			// column is 1 and the row is 1, giving (64+224, 80+200) = (288, 280) on the card. Its
			// screen point is then x = 256+288 = 544 and y = 720−104−280−150 = 186.
			area.RelativePosition = new Vector3(64 + i % 3 * 224, 80 + i / 3 * 200, 0);
			area.Size = new Vector2(200, 150);
			// the UI camera's screen point of the area: its bottom-left corner (screen y grows upwards)
			area.transform.position = new Vector3(256 + area.RelativePosition.x, 720 - 104 - area.RelativePosition.y - area.Size.y, 0);
			RewardCheckScript check = area.gameObject.AddComponent<RewardCheckScript>();
			Set(check, "mLabel", Add<dfLabel>(area, "Amount"));
			Set(check, "mCheckSprite", Add<dfSprite>(area, "Mark"));
			// The area transforms are passed in order, from Reward1 to Reward6.
			rewards.Add(area.transform);
		}
		Set(scratch, "mRewardIndexList", rewards);
		dfSprite hand = Add<dfSprite>(card, "Hand");
		hand.gameObject.AddComponent<SpriteRenderer>();
		Set(scratch, "mScratchHandSprite", hand);
		// the corners as the code reads them: [0] the card's screen origin, [1] its height, [3] its width
		var corners = new List<Transform>();
		// These points are (256,104), (256,616), (1024,616) and (1024,104), where 616 = 104+512
		// and 1024 = 256+768. So [1] minus [0] gives the height 512, and [3] minus [0] gives the
		// width 768.
		foreach (Vector3 p in new Vector3[] { new Vector3(256, 104, 0), new Vector3(256, 616, 0), new Vector3(1024, 616, 0), new Vector3(1024, 104, 0) })
		{
			GameObject corner = new GameObject("Corner" + (corners.Count + 1));
			corner.transform.parent = scratchCanvas.transform;
			corner.transform.position = p;
			corners.Add(corner.transform);
		}
		Set(scratch, "mScratchRectList", corners);
		// The cover is a SpriteRenderer with a new material, and ScratchLogic receives it as
		// mScratchSprite.
		SpriteRenderer cover = new GameObject("Cover").AddComponent<SpriteRenderer>();
		cover.transform.parent = scratchCanvas.transform;
		cover.material = new Material();
		Set(scratch, "mScratchSprite", cover);
		GameObject particle = new GameObject("Particle");
		particle.transform.parent = scratchCanvas.transform;
		particle.AddComponent<Renderer>();
		Set(scratch, "m_Particle", particle.AddComponent<ParticleSystem>());
		Set(scratch, "mScratchBtn", Button<dfButton>(scratchCanvas, "More", "More"));
		Set(scratch, "mExitBtn", Button<dfButton>(scratchCanvas, "Exit", "Exit"));
		Set(scratch, "mCommonLabel", Add<dfLabel>(scratchCanvas, "Message"));
		Set(scratch, "mHowMuchCard", Add<dfLabel>(scratchCanvas, "CardNum"));
		Set(scratch, "mAnimationSprite", PopAnimation(scratchCanvas, "PrizeAnimation"));
		dfSprite hint = Add<dfSprite>(scratchCanvas, "Hint");
		// The hint's PreAnimationScript gets the hint itself as mContent, plus the nested
		// HandContent and Hand. The hand carries a TweenObjectPath.
		PreAnimationScript preAnimation = hint.gameObject.AddComponent<PreAnimationScript>();
		dfSprite handContent = Add<dfSprite>(hint, "HandContent");
		dfSprite hintHand = Add<dfSprite>(handContent, "Hand");
		hintHand.gameObject.AddComponent<TweenObjectPath>();
		Set(preAnimation, "mContent", hint);
		Set(preAnimation, "mHandContent", handContent);
		Set(preAnimation, "mHandSprite", hintHand);
		Set(scratch, "mUICamera", uiCamera);
		Set(scratch, "mMaskCamera", maskCamera);
		Set(scratch, "mMCamera", mask);
	}

	// the pop-up of new cards or of a prize: titles, the content and the light behind them
	static dfSprite PopAnimation(dfControl parent, string name)
	{
		// Each call adds a new pop-up under the given parent. PopAniScript gets the pop-up itself,
		// its light and black sprites, both titles and both content labels.
		dfSprite pop = Add<dfSprite>(parent, name);
		PopAniScript script = pop.gameObject.AddComponent<PopAniScript>();
		Set(script, "mAnimationSprite", pop);
		Set(script, "mLightSpriteGroup", Add<dfSprite>(pop, "Light"));
		Set(script, "mBlackSprite", Add<dfSprite>(pop, "Black"));
		Set(script, "mFullBlackSprite", Add<dfSprite>(pop, "FullBlack"));
		dfLabel title1 = Add<dfLabel>(pop, "PrizeTitle"), title2 = Add<dfLabel>(pop, "CardsTitle");
		// Both titles always exist with fixed English text: PrizeTitle for a win and CardsTitle
		// for new cards.
		title1.Text = "You Win!";
		title2.Text = "You Got Scratch Cards!";
		Set(script, "mTitle1", title1);
		Set(script, "mTitle2", title2);
		Set(script, "mContentLabel1", Add<dfLabel>(pop, "Prize"));
		Set(script, "mContentLabel2", Add<dfLabel>(pop, "Cards"));
		return pop;
	}
}

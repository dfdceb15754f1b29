/*
 * Plays the claim-award animations and the end-of-game title sequence. Start maps each claim name
 * to its sprite and builds every title tween, so it must run before ShowAnimation or
 * ShowResultAnimation. ShowAnimation picks a tips string for the local player's own claim and
 * hands it, with the flags, to the AnimationObjectScript on the matching sprite. The result
 * sequence is chained through completion callbacks: both titles slide in, Title2's arrival starts
 * the slide-out group, and the end of that group shows the calculating label and spinner, which
 * run until StopCalculatingAni.
 */
using UnityEngine;
using DaikonForge.Tween;
using System.Collections.Generic;

public class AnimationManager : MonoBehaviour {

	public dfSprite EarlyFiveClaimSprite;
	public dfSprite TopLineClaimSprite;
	public dfSprite MiddleLineClaimSprite;
	public dfSprite BottomLineClaimSprite;
	public dfSprite FourCornerClaimSprite;
	public dfSprite FullHouseClaimSprite;

	public dfControl FinishAnimationContent;
	public dfControl Title1;
	public dfControl Title2;
	public dfLabel LoadingLabel;
	public dfSprite CalculatingLoadingSprite;

	/// <summary>
	/// Keys are the six claim names registered in Start; ShowAnimation indexes it directly, so any
	/// other name throws KeyNotFoundException.
	/// </summary>
	Dictionary<string , dfSprite> claimStateDictionary = new Dictionary<string , dfSprite>();


	TweenBase resultTitle1TweenA;
	TweenBase resultTitle2TweenA;
	TweenBase resultTitle1TweenB;
	TweenBase resultTitle2TweenB;
	TweenGroup posTweenGroup1;
	TweenGroup posTweenGroup2;

	// Use this for initialization
	void Start () 
	{
		claimStateDictionary["EarlyFive"] = EarlyFiveClaimSprite;
		claimStateDictionary["TopLine"] = TopLineClaimSprite;
		claimStateDictionary["MiddleLine"] = MiddleLineClaimSprite;
		claimStateDictionary["BottomLine"] = BottomLineClaimSprite;
		claimStateDictionary["FourCorner"] = FourCornerClaimSprite;
		claimStateDictionary["FullHouse"] = FullHouseClaimSprite;


		// Positions are computed once, from sizes and y values as they are at Start; a centred
		// title sits at content width / 2 - title width / 2, e.g. 800 / 2 - 200 / 2 = 300. Title1
		// enters from just off the left edge (x = -its width), Title2 from the right edge.
		resultTitle1TweenA = Title1.TweenProperty<Vector3>("RelativePosition" )
			.SetStartValue( new Vector3( -Title1.Size.x , Title1.RelativePosition.y , 0) )
				.SetEndValue( new Vector3( FinishAnimationContent.Size.x / 2 - Title1.Size.x / 2 , Title1.RelativePosition.y , 0) )
				.SetEasing(TweenEasingFunctions.EaseOutBack )
				.SetDuration(0.4f);

		resultTitle2TweenA = Title2.TweenProperty<Vector3>("RelativePosition" )
			.SetStartValue( new Vector3( FinishAnimationContent.Size.x , Title2.RelativePosition.y , 0) )
				.SetEndValue( new Vector3( FinishAnimationContent.Size.x / 2 - Title2.Size.x / 2 , Title2.RelativePosition.y , 0) )
				.SetEasing(TweenEasingFunctions.EaseOutBack )
				.SetDuration(0.4f)
				.OnCompleted(vPos2);

		// The exit tweens reverse the directions: Title1 leaves to the right edge and Title2 past
		// the left, with EaseInBack over a shorter 0.3 s.
		resultTitle1TweenB = Title1.TweenProperty<Vector3>("RelativePosition" )
			.SetStartValue( new Vector3( FinishAnimationContent.Size.x / 2 - Title1.Size.x / 2 , Title1.RelativePosition.y , 0) )
				.SetEndValue( new Vector3( FinishAnimationContent.Size.x , Title1.RelativePosition.y , 0) )
				.SetEasing(TweenEasingFunctions.EaseInBack )
				.SetDuration(0.3f);

		resultTitle2TweenB = Title2.TweenProperty<Vector3>("RelativePosition" )
			.SetStartValue( new Vector3( FinishAnimationContent.Size.x / 2 - Title2.Size.x / 2 , Title2.RelativePosition.y , 0) )
				.SetEndValue( new Vector3( -Title2.Size.x , Title2.RelativePosition.y , 0) )
				.SetEasing(TweenEasingFunctions.EaseInBack )
				.SetDuration(0.3f)
				.OnCompleted(vComplete);

		// Sequential, so Title2 starts only after Title1 has arrived; Title2's OnCompleted (vPos2)
		// is what starts the exit group.
		posTweenGroup1 = new TweenGroup()
			.SetMode( TweenGroupMode.Sequential )
			.AppendTween( resultTitle1TweenA , resultTitle2TweenA );


		// The 0.3 s delay holds both titles centred briefly before they slide out.
		posTweenGroup2 = new TweenGroup()
			.SetMode( TweenGroupMode.Sequential ).SetDelay( 0.3f)
			.AppendTween( resultTitle1TweenB , resultTitle2TweenB );
	}
	
	// 顯示贏家得獎動畫
	public void ShowAnimation(bool _animationShow , bool _self , string _claimTarget)
	{
		string _claimTips = string.Empty;

		// Tips are looked up only when the animation is shown for the local player; otherwise
		// _claimTips stays empty. All three line claims share the ThreeLines text.
		if(_animationShow && _self)
		{
			switch (_claimTarget)
			{
				case "EarlyFive" :

					_claimTips = GameObject.Find("GameIntroManager").GetComponent<GameIntroManager>().EarlyFive;

					break;

				case "TopLine" :

					_claimTips = GameObject.Find("GameIntroManager").GetComponent<GameIntroManager>().ThreeLines;

					break;

				case "MiddleLine" :
					
					_claimTips = GameObject.Find("GameIntroManager").GetComponent<GameIntroManager>().ThreeLines;
					
					break;

				case "BottomLine" :
					
					_claimTips = GameObject.Find("GameIntroManager").GetComponent<GameIntroManager>().ThreeLines;
					
					break;

				case "FourCorner" :
					
					_claimTips = GameObject.Find("GameIntroManager").GetComponent<GameIntroManager>().FourCorners;
					
					break;

				case "FullHouse" :
					
					_claimTips = GameObject.Find("GameIntroManager").GetComponent<GameIntroManager>().FullHouse;
					
					break;
			}
		}


		// ZOrder 5 is set whether or not tips were found, before the sprite's own
		// AnimationObjectScript takes over.
		claimStateDictionary[_claimTarget].ZOrder = 5;


		var _animationScript = claimStateDictionary[_claimTarget].GetComponent<AnimationObjectScript>();
		_animationScript.ShowAnimation(_animationShow , _self , _claimTips);
	}

	// 遊戲結束得獎動畫
	public void ShowResultAnimation()
	{
		FunnelManager.Instance.GA_ViewTracking( GA.VIEW_GAME_FINISH ); 

		Title1.IsVisible = true;
		Title2.IsVisible = true;

		// Only the entry group starts here; the rest of the sequence runs from the vPos2 and
		// vComplete callbacks.
		posTweenGroup1.Play();


	}

	void vPos2(TweenBase _tween)
	{
		posTweenGroup2.Play();

	}

	void vComplete(TweenBase _tween)
	{
		FunnelManager.Instance.GA_ViewTracking( GA.VIEW_GAME_CALCULATING ); 


		LoadingLabel.IsVisible = true;
		CalculatingLoadingSprite.GetComponent<LoadingScript>().startAni();
	}

	public void StopCalculatingAni()
	{
		CalculatingLoadingSprite.GetComponent<LoadingScript>().stopAni();
	}
}

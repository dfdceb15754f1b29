/*
 * Plays a claim reward effect on dfGUI controls. The hole and claim sprites grow from zero. Three
 * bursts of four physics coins are launched upward from the hole, and then the coins are frozen
 * and tweened to Target while a "+$" label rises and fades. Start builds the size and label
 * tweens, so it must run before ShowAnimation. ShowAnimation starts vPlayCoin, which restarts
 * itself until it hands over to vStopAni; vStopAni calls vFollow, and vReset reports the end to
 * GameMain 3.5 s after that. coinGroup and coinTweenGroup are shared across all of these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DaikonForge.Tween;
using DaikonForge.Tween.Components;

public class AnimationObjectScript : MonoBehaviour {

	public GameMain GameMain;
	public dfControl AnimationObject;
	public dfSprite ClaimSprite;
	public dfSprite HoleSprite;
	public dfSprite Target;
	public dfLabel PlusLabel;

	public GameObject MoneyPrefab;
	/// <summary>
	/// Holds every coin spawned during one run. vStopAni tweens them all, and vCoinDestroy empties
	/// the list once their tweens finish.
	/// </summary>
	private List<GameObject> coinGroup = new List<GameObject> ();

	private TweenBase claimScale, holeScale, moneyScale, moneyScale2, moneyAlpha, moneyPos;
	private TweenBase labelTween1, labelTween2, labelAlphaTween1, labelAlphaTween2;
	private TweenGroup moveTweenGroup, labelTweenGroup, labelAlphaTweenGroup, coinTweenGroup;
	/// <summary>
	/// bombCount counts the bursts in the current run and sets the launch force. coinIndex only
	/// grows, so coin names stay distinct across runs.
	/// </summary>
	private int bombCount, coinIndex;

	void Start () {
		if ( holeScale != null )
		{
			holeScale.Stop();
		}
		if ( moneyScale != null )
		{
			moneyScale.Stop();
		}
		if ( claimScale != null )
		{
			moneyScale.Stop();
		}
		if ( moveTweenGroup != null )
		{
			moveTweenGroup.Stop();
		}
		// End sizes are read from the sprites when Start runs, so the sizes set in the scene
		// become the targets each time these tweens play from zero.
		holeScale = HoleSprite.TweenProperty<Vector2>("Size")
			.SetStartValue( new Vector2 (0, 0) )
			.SetEndValue( HoleSprite.Size )
			.SetEasing(TweenEasingFunctions.EaseOutExpo)
			.SetDuration(0.4f);

		claimScale = ClaimSprite.TweenProperty<Vector2>("Size")
			.SetStartValue( new Vector2 (0, 0) )
			.SetEndValue( ClaimSprite.Size )
			.SetEasing(TweenEasingFunctions.EaseOutBack)
			.SetDuration(0.6f);

		// The label drops from y 60 to 0 over 1.2 s, then on to -60 over 0.8 s. Over the same
		// spans, the opacity group below fades it in and then out.
		labelTween1 = PlusLabel.TweenProperty<Vector3>("RelativePosition")
			.SetStartValue( new Vector3 ( PlusLabel.RelativePosition.x, 60, 0) )
			.SetEndValue( new Vector3 ( PlusLabel.RelativePosition.x, 0, 0 ) )
			.SetEasing(TweenEasingFunctions.EaseOutExpo)
			.SetDuration(1.2f);

		labelTween2 = PlusLabel.TweenProperty<Vector3>("RelativePosition")
			.SetStartValue( new Vector3 ( PlusLabel.RelativePosition.x, 0, 0) )
			.SetEndValue( new Vector3 ( PlusLabel.RelativePosition.x, -60, 0 ) )
			.SetEasing(TweenEasingFunctions.EaseOutExpo)
			.SetDuration(0.8f);

		labelTweenGroup = new TweenGroup().SetMode( TweenGroupMode.Sequential ).AppendTween( labelTween1, labelTween2 );



		labelAlphaTween1 = PlusLabel.TweenProperty<float>("Opacity")
			.SetStartValue( 0f )
			.SetEndValue( 1f )
			.SetEasing(TweenEasingFunctions.EaseOutExpo)
			.SetDuration(1.2f);

		labelAlphaTween2 = PlusLabel.TweenProperty<float>("Opacity")
			.SetStartValue( 1f )
			.SetEndValue( 0f )
			.SetEasing(TweenEasingFunctions.EaseOutExpo)
			.SetDuration(0.8f);

		labelAlphaTweenGroup = new TweenGroup().SetMode( TweenGroupMode.Sequential ).AppendTween( labelAlphaTween1, labelAlphaTween2 );

	}

	public void ShowAnimation( bool _animation, bool _self, string _money )
	{
		if ( _animation )
		{
			HoleSprite.IsVisible = true;
			ClaimSprite.IsVisible = true;

			holeScale.Play();
			claimScale.Play();

			if ( _self )
			{
				PlusLabel.Text = "+$" + _money;
			}

			// Resetting here lets vPlayCoin run its three bursts again. Left at 3 from an earlier
			// run, it would launch one burst and go straight to vStopAni.
			bombCount = 0;

			StartCoroutine ( "vPlayCoin" );
		}
		else
		{
			ClaimSprite.IsVisible = true;
			if ( _self )
			{
				HoleSprite.IsVisible = true;
			}
		}
	}

	private void vMove ( TweenBase _tween )
	{
		moveTweenGroup.Play ();
	}

	IEnumerator vReset()
	{
		yield return new WaitForSeconds (3.5f);
		GameMain.StateListener ("claimAnimation", false);
	}

	IEnumerator vPlayCoin()
	{
		// A new group is made on every burst, so only the third burst's group is left to collect
		// the tweens for all twelve coins in vStopAni.
		coinTweenGroup = new TweenGroup ();

		// Each burst launches weaker: the force is 120, then 90, then 60 for bursts 0, 1 and 2.
		int _force = 120 - ( bombCount * 30);
		for ( int i = 0; i < 4; i++ )
		{
			dfControl _money = AnimationObject.AddPrefab( MoneyPrefab ).GetComponent<dfControl> ();
			_money.name = "coin" + coinIndex.ToString();
			coinIndex++;
			coinGroup.Add ( _money.gameObject );

			_money.RelativePosition = HoleSprite.RelativePosition;
			_money.GetComponent<Rigidbody>().useGravity = true;
			_money.GetComponent<BoxCollider>().isTrigger = false;
			_money.GetComponent<Rigidbody>().AddForce( new Vector3 ( 0, _force, 0 ) );
		}

		bombCount++;

		// Bursts fire 0.5 s apart, at 0, 0.5 and 1.0 s. After the third burst, vStopAni starts at
		// 1.5 s and tweens the coins at 2.0 s.
		yield return new WaitForSeconds ( 0.5f );
		if ( bombCount < 3 )
		{
			StartCoroutine ( "vPlayCoin" );
		}
		else
		{
			StartCoroutine ( "vStopAni" );
		}
		
	}

	private void vCoinDestroy( TweenBase _tween )
	{
		for ( int i = 0; i < coinGroup.Count; i++ )
		{
			DestroyImmediate( coinGroup [ i ] );
		}

		coinGroup.Clear ();
	}

	IEnumerator vStopAni()
	{
		yield return new WaitForSeconds (0.5f);
		// Physics is switched off and rotation is cleared so that the tween alone moves each coin
		// to Target, with no gravity or collisions acting against it.
		for ( int i = 0; i < coinGroup.Count; i++ )
		{
			coinGroup[i].GetComponent<Rigidbody>().useGravity = false;
			coinGroup[i].GetComponent<Rigidbody>().isKinematic = true;
			coinGroup[i].GetComponent<BoxCollider>().isTrigger = true;
			coinGroup[i].GetComponent<Transform>().rotation = Quaternion.identity;
			dfControl _dfControl = coinGroup[i].GetComponent<dfControl>();
			TweenBase coinTween = _dfControl.TweenProperty<Vector3>("RelativePosition")
				.SetStartValue( _dfControl.RelativePosition )
				.SetEndValue( Target.RelativePosition )
				.SetEasing(TweenEasingFunctions.EaseOutExpo)
				.SetDuration(0.8f);
			coinTweenGroup.AppendTween( coinTween );
		}

		vFollow ();
	}

	private void vFollow()
	{
		// Once every coin reaches the target, all coins are destroyed. The label starts 1 s later
		// and runs 2 s in total, so it ends before vReset fires 3.5 s after this call.
		coinTweenGroup.SetMode( TweenGroupMode.Concurrent ).Play ().OnCompleted ( vCoinDestroy );
		labelTweenGroup.SetDelay ( 1f ).Play ();
		labelAlphaTweenGroup.SetDelay ( 1f ).Play ();

		StartCoroutine ( "vReset" );
	}
}

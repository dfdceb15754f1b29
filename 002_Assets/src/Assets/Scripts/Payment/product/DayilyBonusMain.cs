/*
 * Runs the daily-bonus popup: the panel fills the screen and grows in, two boxes drop in, and the
 * player picks one. The pick disables both boxes, asks the server for the bonus and shows a
 * spinner; the reply adds the amount to the chips, shakes the chosen box away and fades the other,
 * and the shake's completion reveals money stacks, falling gold, a rotating light and the close
 * button. LoadingTweenGroup is shared: it holds the spinner loop first and the light loop after,
 * so each stop acts on whichever was started last. Closing stops the remaining tweens, tells
 * LobbyMain to close the panel and destroys this object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DaikonForge.Tween;

/// <summary>
/// 每日簽到主程式
/// </summary>
public class DayilyBonusMain : MonoBehaviour {

	[SerializeField] 
	public dfSprite Box1;
	[SerializeField] 
	public dfSprite Box2;
	[SerializeField] 
	public dfSprite Star1;
	[SerializeField] 
	public dfSprite MoneyStack1;
	[SerializeField] 
	public dfSprite MoneyStack2;
	[SerializeField] 
	public dfSprite AwardLight;
	[SerializeField] 
	public dfLabel StatLabel;
	[SerializeField] 
	public dfLabel MoneyLabel1;
	[SerializeField] 
	public dfLabel MoneyLabel2;
	[SerializeField] 
	public dfButton CloseButton;
	[SerializeField] 
	public dfSprite LoadingSprite;
	[SerializeField] 
	public dfPanel MainPanel;

	private DropGoldTween dropGoldTween;

	private bool isSelectRight;
	private int awardMoney;

	private Tween<Vector3> LoadingTween1;
	private Tween<Vector3> LoadingTween2;
	private TweenGroup LoadingTweenGroup;
	private Tween<Vector3> PopupTWeen;


	void Start () 
	{
		// The bonus reply arrives through this event; it is removed again in both vClosePanel and
		// OnDestroy.
		BaseCamp.Instance.Socket_OnGetLoginBonus += vGetLoginBonus;
		dropGoldTween = transform.GetComponent<DropGoldTween>();

		// Boxes are clickable from the start; the first click detaches both handlers so only one
		// pick can be made.
		vSetBoxMousedown(true);
		vPanelAdjustment();
		vSetPopupTween();
	}

	void OnDestroy()
	{
		BaseCamp.Instance.Socket_OnGetLoginBonus -= vGetLoginBonus;
	}

	void vPanelAdjustment()
	{
		dfPanel _thisPanel = this.gameObject.GetComponent<dfPanel>();
		_thisPanel.Size = _thisPanel.GetManager().GetScreenSize();
		_thisPanel.RelativePosition = new Vector2( 0 , 0 );
	}

	void vSetBoxMousedown(bool _isEnabled)
	{
		if(_isEnabled)
		{
			Box1.MouseDown += vSelectedAward;
			Box2.MouseDown += vSelectedAward;
		}
		else
		{
			Box1.MouseDown -= vSelectedAward;
			Box2.MouseDown -= vSelectedAward;
		}

	}

	void vDropBox(TweenBase _tween)
	{
		vSetDropBoxTween(Box1 , 0);
		vSetDropBoxTween(Box2 , 0.2f);
	}

	void vSetBoxVisible(bool _isVisible)
	{
		Box1.GetComponent<dfControl>().IsVisible = _isVisible;
		Box2.GetComponent<dfControl>().IsVisible = _isVisible;
		Star1.GetComponent<dfControl>().IsVisible = _isVisible;
	}

	void vSetMoneyStackVisible(bool _isVisible)
	{
		MoneyStack1.GetComponent<dfControl>().IsVisible = _isVisible;
		MoneyStack2.GetComponent<dfControl>().IsVisible = _isVisible;
		AwardLight.GetComponent<dfControl>().IsVisible = _isVisible;

		dropGoldTween.Play();


		if(_isVisible)
		{
			dfSprite _lightSprite = AwardLight.Find("Lights").GetComponent<dfSprite>();

			vSetFadeIn(_lightSprite);
			vSetLoadingTween(_lightSprite , 15);
		}
		else
		{
			LoadingTweenGroup.Stop();
		}
	}

	void vSetCloseButton()
	{
		CloseButton.Click += vClosePanel;
		CloseButton.GetComponent<dfControl>().IsVisible = true;
	}

	void vSelectedAward(dfControl _dfControl , dfMouseEventArgs _args)
	{
		vSetBoxMousedown(false);

		// Takes the single character at index 5 of the clicked GameObject's name; "2" marks the
		// right-hand box, anything else leaves isSelectRight false. Names shorter than six
		// characters make Substring throw.
		string _boxNumber = _dfControl.name.Substring( 5 , 1 );
		if(_boxNumber == "2")
		{
			isSelectRight = true;
			// Moves the winning stack under box 2 before the reply arrives, so the stacks are
			// already in place when revealed.
			vSwitchMoneyStackPos();
		}

		vShowLoading(true);

		BaseCamp.Instance.Send("getLoginBonus");

	}

	void vShowLoading(bool _isShow)
	{
		if(_isShow)
		{
			vSetLoadingTween(LoadingSprite , 0.5f);
			LoadingSprite.GetComponent<dfControl>().IsVisible = true;
		}
		else
		{
			LoadingTweenGroup.Stop();
			LoadingSprite.GetComponent<dfControl>().IsVisible = false;
		}
	}

	void vGetLoginBonus(int arg1, object[] arg2)
	{
		vShowLoading(false);

		// The first reply argument is parsed as the awarded chip count; it goes into the local
		// balance and the bottom panel is refreshed before any box animation starts.
		awardMoney = int.Parse(arg2[0].ToString());
		BaseCamp.Instance.GameChips += awardMoney;
		GameObject _bottomPanel = GameObject.Find("BottomPanel");
		_bottomPanel.GetComponent<BottomPanel>().InfosSettings();

		// The chosen box gets the shake, and its completion drives vShowMoneyStack; the other box
		// only fades, after a delay matching the shake.
		if(isSelectRight)
		{
			vSetInvisibleTween(Box1.GetComponent<dfSprite>() , false);	
			vSetInvisibleTween(Box2.GetComponent<dfSprite>() , true);	
		}
		else
		{
			vSetInvisibleTween(Box1.GetComponent<dfSprite>() , true);	
			vSetInvisibleTween(Box2.GetComponent<dfSprite>() , false);

		}
	}

	void vShowMoneyStack(TweenBase _tween)
	{
		_tween.Stop();

		vSetBoxVisible(false);

		// MoneyLabel1 shows the real award while MoneyLabel2 gets a random figure from 10 to 99,
		// since the int overload of Random.Range excludes the upper bound.
		MoneyLabel1.Text = vTransNumber(awardMoney);
		MoneyLabel2.Text = vTransNumber(UnityEngine.Random.Range(10 , 100));
		vSetMoneyStackVisible(true);

		vSetCloseButton();

		StartCoroutine("vShowAward");
	}

	public IEnumerator vShowAward() 
	{
		StatLabel.IsVisible = false;
		StatLabel.Text = "You earned daily bonus of " + vTransNumber(awardMoney) + " chips.";

		// The label stays hidden while its text changes and is shown again once the frame has
		// ended.
		yield return new WaitForEndOfFrame();
		StatLabel.IsVisible = true;
	}

	void vSwitchMoneyStackPos()
	{
		// All three vectors come from the old positions before any assignment, so the stacks swap
		// x values while each keeps its own y and z; e.g. x 100 and 300 become 300 and 100, and
		// the light moves to 300 + 15 = 315.
		Vector3 _wrongPortraitInitialPos = new Vector3( MoneyStack1.RelativePosition.x , MoneyStack2.RelativePosition.y , MoneyStack2.RelativePosition.z);
		Vector3 _correctPortraitInitialPos = new Vector3( MoneyStack2.RelativePosition.x , MoneyStack1.RelativePosition.y , MoneyStack1.RelativePosition.z);
		Vector3 _AwardLightInitialPos = new Vector3( MoneyStack2.RelativePosition.x + 15 , AwardLight.RelativePosition.y , AwardLight.RelativePosition.z);


		MoneyStack1.RelativePosition = _correctPortraitInitialPos; 
		MoneyStack2.RelativePosition = _wrongPortraitInitialPos; 
		AwardLight.RelativePosition = _AwardLightInitialPos; 
	}

	void vSetPopupTween()
	{
		dfControl _tempControl = MainPanel.GetComponent<dfControl>();

		// Grows the main panel from 30% of its current size to full over 0.3 s; vDropBox runs when
		// it finishes.
		TweenBase tween = _tempControl.TweenProperty<Vector2>("Size")
			.SetStartValue( new Vector2( _tempControl.Size.x * 0.3f, _tempControl.Size.y * 0.3f ) )
				.SetEndValue( new Vector2( _tempControl.Size.x , _tempControl.Size.y ) )
				.SetEasing(TweenEasingFunctions.EaseOutBack)
				.SetDuration(0.3f)
				.OnCompleted(vDropBox);
		
		tween.Play();  
	}

	void vSetDropBoxTween(dfSprite _dfSprite , float _delayTime)
	{
		// Each box falls from y = 0 of its parent to the position it has now, bouncing over 0.8 s
		// while fading in over 0.5 s; both tweens share the delay, which staggers Box2 by 0.2 s.
		var _posTween = _dfSprite.TweenProperty<Vector3>("RelativePosition" )
			.SetStartValue( new Vector3(_dfSprite.RelativePosition.x , 0 , _dfSprite.RelativePosition.z) )
				.SetEndValue( _dfSprite.RelativePosition )
				.SetDuration(0.8f)
				.SetDelay(_delayTime)
				.SetEasing(TweenEasingFunctions.Bounce);


		var _opaTween = _dfSprite.TweenProperty<float>("Opacity" )
			.SetDuration( 0.5f )
				.SetStartValue( 0 )
				.SetEndValue( 1 )
				.SetDelay(_delayTime)
				.SetEasing(TweenEasingFunctions.Linear);


		TweenGroup _group = new TweenGroup()
			.SetMode( TweenGroupMode.Concurrent )
			.AppendTween( _posTween , _opaTween);



		_group.Play();
	}

	void vSetFadeIn(dfSprite _dfSprite)
	{
		Tween<float> _opaTween = _dfSprite.TweenProperty<float>("Opacity" )
			.SetDuration( 0.5f )
				.SetStartValue( 0 )
				.SetEndValue( 1 ) 
				.SetDelay( 0.3f )
				.SetEasing(TweenEasingFunctions.Linear);

		_opaTween.Play(); 
	}

	void vSetLoadingTween(dfSprite _dfsprite , float _duration)
	{

		// Two linear half turns, 0 to -180 and -180 to -360, looped in sequence, so one full turn
		// takes twice _duration: 1 s for the spinner, 30 s for the award light. Each call replaces
		// the group held in LoadingTweenGroup.
		LoadingTween1 = _dfsprite.TweenRotation()
			.SetDuration( _duration)
				.SetStartValue( new Vector3( 0 , 0 , 0 ) )
				.SetEndValue( new Vector3( 0 , 0 , -180 ) )
				.SetEasing(TweenEasingFunctions.Linear);

		LoadingTween2 = _dfsprite.TweenRotation()
			.SetDuration( _duration)
				.SetStartValue( new Vector3( 0 , 0 , -180 ) )
				.SetEndValue( new Vector3( 0 , 0 , -360 ) )
				.SetEasing(TweenEasingFunctions.Linear);


		LoadingTweenGroup = new TweenGroup()
			.SetLoopType(TweenLoopType.Loop)
			.SetMode( TweenGroupMode.Sequential )
			.AppendTween( LoadingTween1 , LoadingTween2);
		
		LoadingTweenGroup.Play();


	}

	void vSetInvisibleTween(dfSprite _dfSprite , bool _setShake)
	{
		// The shake moves the world position but keeps z, ignores the time scale and lasts 0.7 s
		// before the concurrent fade to 0 and scale to 1.5.
		TweenShake _shakeTween = TweenShake.Obtain()
			.SetStartValue( _dfSprite.transform.position )
				.SetDuration( 0.7f )
				.SetShakeMagnitude( 0.05f )
				.SetShakeSpeed( 20 )
				.SetTimeScaleIndependent( true )
				.OnExecute( ( result ) => { _dfSprite.transform.position = new Vector3( result.x , result.y , _dfSprite.transform.position.z)  ;} );

		var _tween2 = _dfSprite.TweenProperty<float>("Opacity")
			.SetDuration( 0.5f )
				.SetStartValue( 1 ) 
				.SetEndValue( 0 ) 
				.SetEasing(TweenEasingFunctions.EaseOutBack);

		var _tween3 = _dfSprite.transform.TweenScale()
			.SetDuration( 0.5f )
				.SetEasing(TweenEasingFunctions.EaseOutBack)
				.SetStartValue( Vector3.one ) 
				.SetEndValue( Vector3.one * 1.5f) ;


		TweenGroup _group = new TweenGroup()
			.SetMode( TweenGroupMode.Concurrent )
			.AppendTween( _tween2 , _tween3);
		


		if(_setShake)
		{
			TweenBase _tween1 = new TweenGroup()
				.SetMode( TweenGroupMode.Sequential )
				.AppendTween(_shakeTween , _group)
				.OnCompleted(vShowMoneyStack);
			
			
			
			
			_tween1.Play();
		}
		else
		{
			// Without the shake, the 0.7 s delay lines this box's fade up with the chosen box's
			// fade after its shake.
			TweenGroup _group2= new TweenGroup()
				.SetMode( TweenGroupMode.Sequential )
				.SetDelay( 0.7f)
				.AppendTween(_group);
			_group2.Play();
		}
	}

	string vTransNumber(int _value)
	{
		// The "N" format adds thousands separators and two decimals in the invariant culture;
		// splitting on "." drops the decimals, e.g. 12345 gives "12,345.00" and then "12,345".
		string[] _parameter = _value.ToString("N", System.Globalization.CultureInfo.InvariantCulture).Split(".".ToCharArray());
		return _parameter[0];
	}

	//ClosePanel
	public void vClosePanel(dfControl _dfControl , dfMouseEventArgs _args)
	{
		TweenBase _popupTween = _dfControl.TweenProperty<Vector2>("Size" );
		_popupTween.Stop();

		// By now the group is the award-light loop started in vSetMoneyStackVisible; the falling
		// gold is stopped through DropGoldTween.
		LoadingTweenGroup.Stop();
		dropGoldTween.Destroy ();


		CloseButton.Click -= vClosePanel;
		BaseCamp.Instance.Socket_OnGetLoginBonus -= vGetLoginBonus;

		GameObject _lobbyMain = GameObject.Find("LobbyMain");
		// LobbyMain is found by name and asked to close the panel before this object is destroyed.
		_lobbyMain.GetComponent<LobbyMain>().CloseDailyBonousPanel();

		Destroy(this.gameObject);
	}

}

/*
 * Animates and marks one number cell of a ticket. Awake builds two sequential tween groups on the
 * label, one for its size and one for its text scale. Each group has steps of 0.3, 0.2 and 0.4 s,
 * so both finish together after 0.9 s; ClickFun plays them. NumCheck switches the cell between a
 * marked look and its saved background, and RecordMark reports the cell's index to the scene's
 * GameMain.
 */
using UnityEngine;

using DaikonForge.Tween;

public class TicketNumberCheck : MonoBehaviour {

	public dfLabel NumberLabel;
	private GameMain GameMain;
	private bool ticketNumChecked = false;
	private string oriBackground;
	private int index = 0;

	private TweenBase cubeScale1,cubeScale2,cubeScale3,textScale1,textScale2,textScale3;
	private TweenGroup scaleTweenGroup1,scaleTweenGroup2;

	void Awake () {

		// Needs an object named GameMain with a GameMain component in the scene when this
		// component awakes.
		this.GameMain = GameObject.Find("GameMain").GetComponent<GameMain>(); 

		//number cube tween
		cubeScale1 = NumberLabel.TweenProperty<Vector2>("Size")
			.SetStartValue(new Vector2(60f, 65f))
			.SetEndValue(new Vector2(70f, 75f))
			.SetEasing(TweenEasingFunctions.EaseOutCubic)
				.SetDuration(0.3f);
		
		// The size pulses from 60x65 up to 70x75, down to 50x55, and bounces back to 60x65.
		cubeScale2 = NumberLabel.TweenProperty<Vector2>("Size")
			.SetStartValue(new Vector2(70f, 75f))
			.SetEndValue(new Vector2(50f, 55f))
			.SetEasing(TweenEasingFunctions.Linear)
				.SetDuration(0.2f);
		
		cubeScale3 = NumberLabel.TweenProperty<Vector2>("Size")
			.SetStartValue(new Vector2(50f, 55f))
			.SetEndValue(new Vector2(60f, 65f))
			.SetEasing(TweenEasingFunctions.Bounce)
				.SetDuration(0.4f);
		
		//number text tween
		textScale1 = NumberLabel.TweenProperty<float>("TextScale")
			.SetStartValue(0.6f)
			.SetEndValue(0.8f)
			.SetEasing(TweenEasingFunctions.EaseOutCubic)
				.SetDuration(0.3f);
		
		textScale2 = NumberLabel.TweenProperty<float>("TextScale")
			.SetStartValue(0.8f)
			.SetEndValue(0.4f)
			.SetEasing(TweenEasingFunctions.Linear)
				.SetDuration(0.2f);
		
		textScale3 = NumberLabel.TweenProperty<float>("TextScale")
			.SetStartValue(0.4f)
			.SetEndValue(0.6f)
			.SetEasing(TweenEasingFunctions.Bounce)
				.SetDuration(0.4f);
		
		//group setting
		scaleTweenGroup1 = new TweenGroup()
			.SetMode(TweenGroupMode.Sequential)
				.AppendTween(cubeScale1,cubeScale2,cubeScale3);
		
		// The text scale follows the same pattern: 0.6, 0.8, 0.4, then back to 0.6.
		scaleTweenGroup2 = new TweenGroup()
			.SetMode(TweenGroupMode.Sequential)
				.AppendTween(textScale1,textScale2,textScale3);
	
	}

	void OnDestroy(){

		this.scaleTweenGroup1.Stop();
		this.scaleTweenGroup2.Stop();
		this.scaleTweenGroup1.ClearTweens();
		this.scaleTweenGroup2.ClearTweens();

		this.ticketNumChecked = false;

	}

	//number clicked
	public void ClickFun(){

		this.scaleTweenGroup1.Play();
		this.scaleTweenGroup2.Play();

	}

	//label names was checked
	public void RecordMark(){

		GameMain.TicketMarkRecord(this.index);


	}

	public bool NumCheck{
		get{
			return ticketNumChecked;
		}
		set{
			ticketNumChecked = value;
			if(ticketNumChecked){
				NumberLabel.BackgroundSprite = "pic_hole";
				NumberLabel.Color = new Color32 (254, 254, 0, 255);
			}else{
				// Restores whatever Background holds, so set Background before clearing the mark.
				NumberLabel.BackgroundSprite = oriBackground;
				NumberLabel.Color = new Color32 (255, 255, 255, 255);
			}


		}
	}


	public string Background{
		get{ return oriBackground;}
		set{oriBackground = value;}
	}

	//key as value
	public int NumberCubeIndex{
		// Set by the owner; RecordMark sends this value, which is 0 by default.
		get{ return index;}
		set{index = value;}
	}
	
};

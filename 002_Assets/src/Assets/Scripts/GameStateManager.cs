/*
 * Drives the bingo play screen. Each drawn number arrives through GetNewBall, which restarts the
 * countdown ring, shows the number in the big ball and pushes it onto a newest-first history. It
 * then either animates a row of up to six small balls or marks the number's cube in a 90-cube
 * grid. A button press or a vertical drag slides the grid panel over the ball view or back, and
 * switching to the grid first replays the history onto the cubes. Avatar messages are shown one at
 * a time, and later ones wait in a queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DaikonForge.Tween;

public class GameStateManager : MonoBehaviour {

	public GameMain GameMain;
	public dfPanel GameStatePanel;
	public dfRadialSprite TimeSprite;
	public dfLabel NowBallLabel;
	public dfPanel BallPools;
	public dfSprite BallPoolContent;
	public dfSprite LightGroupSprite;
	public dfPanel NumHandlePanel;
	public dfPanel NumCubePanel;
	public dfButton SwitchButton;
	public dfLabel AvatarMsgNickLabel;
	public dfLabel AvatarMsgDescriptLabel;
	public GameObject BallPreFab;
	public GameObject NumCubePreFab;

	/// <summary>
	/// Ball controls in the row; the control at index i shows drawnBallList[i], so index 0 holds
	/// the newest ball.
	/// </summary>
	List<dfControl> ballList = new List<dfControl>();
	List<BallPrefabScript> ballPrefabList = new List<BallPrefabScript>();
	List<NumCubeScript> numCubeList = new List<NumCubeScript>();
	/// <summary>
	/// Drawn numbers as strings, newest first; dynamicTextureList keeps each ball's sprite name at
	/// the same index.
	/// </summary>
	List<string> drawnBallList = new List<string>();
	List<string> dynamicTextureList = new List<string>();
	List<string> ballTextureList = new List<string>(){"colorball_01","colorball_02","colorball_03","colorball_04","colorball_05","colorball_01"};
	List<string[]> msgQue = new List<string[]>();

	int textureIndexNum;
	int bingoNum;
	float timeLimit;
	float maxTime;

	Vector2 dragStart;
	Vector2 dragEnd;
	bool numsStateShow = false;
	bool numPanelOnTween = false;

	Vector3 endPos;
	float endPosY;

	bool ballMoving = false;
	bool reShowState = false;
	float rotationCount = 0;
	DaikonForge.Tween.TweenBase msgTween;

	void Awake(){
		vVarReset();
		vInitCanvas();
	}

	void OnDestroy(){
		CancelInvoke("vRunningTime");
		vVarReset();
		SwitchButton.MouseDown -= vOnSwitchClick;
		GameStatePanel.MouseDown -= vOnMouseStart;
	}

	void vVarReset(){
		if(ballList.Count > 0){ ballList.Clear(); }
		if(ballPrefabList.Count > 0){ ballPrefabList.Clear(); }
		if(numCubeList.Count > 0){ numCubeList.Clear(); }
		if(drawnBallList.Count > 0){ drawnBallList.Clear(); }
		if(dynamicTextureList.Count > 0){ dynamicTextureList.Clear(); }
		if(msgQue.Count > 0){ msgQue.Clear(); }
		textureIndexNum = 0;
		timeLimit = 0;
		// Awake builds the grid right after this reset, so the grid always has 90 cubes whatever
		// BingoNumber is set to later.
		bingoNum = 90;
		maxTime = timeLimit;
		numsStateShow = false;
		numPanelOnTween = false;
		ballMoving = false;
		reShowState = false;
	}

	void vInitCanvas(){
		vBingoSizeSet();
		NowBallLabel.Size = new Vector2(0,0);
		SwitchButton.MouseDown += vOnSwitchClick;
		GameStatePanel.MouseDown += vOnMouseStart;
	}

	void vOnSwitchClick(dfControl _dfControl, dfMouseEventArgs _args){
		vSwitchPanel(false);
	}

	void vOnMouseStart(dfControl _dfControl, dfMouseEventArgs _args){
		dragStart = _args.Position;
		// Unsubscribing before subscribing keeps a single MouseUp handler even after repeated
		// presses.
		GameStatePanel.MouseUp -= vOnMoveEnd;
		GameStatePanel.MouseUp += vOnMoveEnd;
	}

	void vOnMoveEnd(dfControl _dfcontrol, dfMouseEventArgs _args){
		dragEnd = _args.Position;
		// Any vertical difference in either direction counts as a swipe; a release with no
		// vertical movement leaves the handler subscribed for the next release.
		if(Mathf.Abs(dragEnd.y-dragStart.y) > 0){
			GameStatePanel.MouseUp -= vOnMoveEnd;
			vSwitchPanel(true);
		}
	}

	/// <summary>
	/// Switches between the ball view and the number view.
	/// </summary>
	/// <param name="_swift">button : false, swift : true </param>
	void vSwitchPanel(bool _swift){
		// ballMoving blocks a new switch until RuntimeMove has finished sliding.
		if(ballMoving){ return; }
		SoundManager.Instance.Play(SoundTypeEnum.Effect,"switchPanel");
		ballMoving = true;
		if(numsStateShow == false){
			NumHandlePanel.IsVisible = true;
			// Going to the number view, the panel slides down 25 units a frame until it reaches
			// the ball pool's position; going back, it slides up to its own height plus 20 above
			// where it stands.
			endPos = BallPools.RelativePosition;
			numsStateShow = true;
			endPosY = 25;
			if(_swift){ FunnelManager.Instance.GA_EventTracking(GA.EVENT_GAME,GA.ACTION_SWIFT_NUMBERVIEW); }
			else{ FunnelManager.Instance.GA_EventTracking(GA.EVENT_GAME,GA.ACTION_SWITCH_NUMBERVIEW); }
		} else{
			TimeSprite.IsVisible = true;
			NowBallLabel.IsVisible = true;
			BallPools.IsVisible = true;
			endPos = NumHandlePanel.RelativePosition + new Vector3(0, -NumHandlePanel.Size.y - 20, 0);
			numsStateShow = false;
			endPosY = -25;
			if(_swift){ FunnelManager.Instance.GA_EventTracking(GA.EVENT_GAME,GA.ACTION_SWIFT_BALLVIEW); }
			else{ FunnelManager.Instance.GA_EventTracking(GA.EVENT_GAME,GA.ACTION_SWITCH_BALLVIEW); }
		}
		// Marks the history on the cubes before the number view appears.
		CheckDrawBall();
		StartCoroutine("RuntimeMove");
	}

	IEnumerator RuntimeMove(){
		while (true) {
			if(numsStateShow){
				// Each step adds endPosY and waits one frame, and the last step may pass endPos,
				// so the panel is snapped to it at the end; going from y -300 to 0 takes 12
				// frames.
				if(NumHandlePanel.RelativePosition.y < endPos.y){
					NumHandlePanel.RelativePosition += new Vector3(0, endPosY, 0);
					yield return 1;
				} else {
					ballMoving = false;
					// The ball view is hidden only once the panel covers it; on the way back it is
					// made visible before the slide starts.
					TimeSprite.IsVisible = false;
					NowBallLabel.IsVisible = false;
					BallPools.IsVisible = false;
					NumHandlePanel.RelativePosition = endPos;
					yield break;
				}
			} else {
				if(NumHandlePanel.RelativePosition.y > endPos.y){
					NumHandlePanel.RelativePosition += new Vector3(0, endPosY, 0);
					yield return 1;
				} else {
					ballMoving = false;
					NumHandlePanel.RelativePosition = endPos;
					NumHandlePanel.IsVisible = false;
					yield break;
				}
			}
		}
	}

	void vNumPanelTweenOFF(){
		numPanelOnTween = false;
	}

	void vBingoSizeSet(){
		int xIndex = 0;
		int yIndex = 0;
		for (int i = 0; i < bingoNum; i++) {
			dfControl obj = NumCubePanel.AddPrefab(NumCubePreFab);
			obj.RelativePosition = Vector3.zero;
			obj.name = "NumCube_" + (i+1).ToString();

			// Cubes are laid out ten to a row, 33 units apart across and one cube height plus 2
			// apart down; the 24th cube (i = 23) sits at x 99 in the third row.
			Vector3 newPos = new Vector3(obj.RelativePosition.x + xIndex * 33, obj.RelativePosition.y + yIndex * (obj.Size.y + 2), 0);

			obj.RelativePosition = newPos;
			NumCubeScript tempBall = obj.GetComponent<NumCubeScript>();
			tempBall.CubeIndex = (i+1).ToString();
			tempBall.CubeState = "none";
			numCubeList.Add(tempBall);

			xIndex++;
			if(xIndex == 10){
				xIndex = 0;
				yIndex++;
			}
		}
	}

	public void GetNewBall(string _ballNum){
		SoundManager.Instance.Play(SoundTypeEnum.Voice,"number_" + _ballNum);
		CancelInvoke("vRunningTime");
		maxTime = timeLimit;
		// Each tick takes 0.01 off the remaining time; with a drop time of 5 the ring empties
		// after 500 ticks.
		InvokeRepeating("vRunningTime",0.01f,0.01f);
		// Sprites cycle through the first five entries of ballTextureList, so the sixth ball
		// reuses the first sprite.
		if(textureIndexNum == 5){
			textureIndexNum = 0;
		}
		// Reverse, Add and the second Reverse below put the new number at index 0: ["7","3"]
		// becomes ["3","7"], then ["3","7","12"], then ["12","7","3"].
		drawnBallList.Reverse();
		drawnBallList.Add(_ballNum);
		dynamicTextureList.Reverse();
		dynamicTextureList.Add(ballTextureList[textureIndexNum]);

		NowBallLabel.BackgroundSprite = ballTextureList[textureIndexNum];
		NowBallLabel.Text = _ballNum;

		// The big ball pops in from zero size on the first draw, and on the first draw after
		// DrawedBallList was assigned.
		if(ballList.Count == 0 || reShowState){
			reShowState = false;
			TimeSprite.IsVisible = true;
			NowBallLabel.IsVisible = true;
			NowBallLabel.TweenProperty<Vector2>("Size").SetStartValue(new Vector2(0,0)).SetEndValue(new Vector2(94,94)).SetEasing(TweenEasingFunctions.EaseOutExpo).SetDuration(0.5f).Play();
		}
		textureIndexNum++;

		drawnBallList.Reverse();
		dynamicTextureList.Reverse();

		// A control is added only until six exist; after that the same six are relabelled with the
		// six newest numbers.
		if(ballList.Count < 6){
			dfControl obj = BallPoolContent.AddPrefab(BallPreFab);
			obj.GetComponent<BallPrefabScript>().AnimationTime = timeLimit;
			ballList.Add(obj);
		}

		for (int i = 0; i < ballList.Count; i++) {
			ballList[i].name = "Bingo_" + drawnBallList[i];
			ballList[i].GetComponent<BallPrefabScript>().BallIndex = drawnBallList[i];
			ballList[i].GetComponent<BallPrefabScript>().BallTexture = dynamicTextureList[i];
			// Before animating, the newest ball is placed at its drop point and each older ball i
			// one slot right of where it will end. Slot k from the right lies at the pool width
			// minus k+1 ball widths.
			if(i == 0){
				ballList[0].RelativePosition = new Vector3(237,14,0);
			} else {
				ballList[i].RelativePosition 
					= new Vector3(BallPoolContent.Size.x -  ballList[i].Size.x - (ballList[i].Size.x*(i-1)), BallPoolContent.Size.y - ballList[i].Size.y,0);
			}
		}
		// While the number view is shown, the row is not animated and the cube for this number is
		// marked instead.
		if(numsStateShow){
			vNumberHandle(_ballNum);
		}else{
			vBallListMove();
		}
	}

	public void CheckDrawBall(){
		if(drawnBallList.Count < 2){ return; }
		drawnBallList.Reverse();
		// Replays oldest first, so after the loop the newest number's cube is "now" and each
		// earlier one is "done".
		for(int i = 0; i < drawnBallList.Count; i++){
			vNumberHandle(drawnBallList[i]);
		}
		drawnBallList.Reverse();
	}

	public void ReShowDrawBall(){
		// Both lists are reversed in place and stay that way, so the last entry of the assigned
		// DrawedBallList ends up at index 0, which GetNewBall and the row treat as the newest.
		drawnBallList.Reverse();
		dynamicTextureList.Reverse();
		for(int i = 0; i < drawnBallList.Count; i++){
			vNumberHandle(drawnBallList[i]);
		}
		int drawedCount = drawnBallList.Count > 6 ? 6 : drawnBallList.Count;

		// Builds at most six balls; ball i goes to slot i from the right, with no animation.
		for(int i = 0; i < drawedCount; i++){
			dfControl obj = BallPoolContent.AddPrefab(BallPreFab);
			obj.name = "Bingo_" + drawnBallList[i];
			obj.RelativePosition = new Vector3(BallPoolContent.Size.x - obj.Size.x - (obj.Size.x * i), BallPoolContent.Size.y - obj.Size.y, 0);
			obj.GetComponent<BallPrefabScript>().BallIndex = drawnBallList[i];
			obj.GetComponent<BallPrefabScript>().AnimationTime = timeLimit;
			obj.GetComponentInChildren<dfLabel>().Text = drawnBallList[i];
			obj.GetComponentInChildren<dfLabel>().BackgroundSprite = dynamicTextureList[i];

			ballList.Add(obj);
		}
	}

	public void LightAnimationShow(){
		StartCoroutine("vSpriteRotation");
	}

	IEnumerator vSpriteRotation(){
		while(true){
			// Turns the light sprite at 60 degrees a second until half a turn is done, about three
			// seconds, then resets the counter for the next call.
			if(rotationCount > -180){
				float _rotationPlus = -60 * Time.deltaTime;
				LightGroupSprite.GetComponent<Transform>().Rotate(0,0, _rotationPlus);
				rotationCount += -60 * Time.deltaTime;
				yield return 1;
			} else {
				rotationCount = 0;
				yield break;
			}
		}
	}

	public void AvatarMsg(string[] _strArr){
		//array[0] : avatar nick
		//array[1] : avatar message
		if(msgTween == null){
			// msgTween stays set from the start of the grow tween until the fade ends, so messages
			// that arrive meanwhile are queued.
			AvatarMsgNickLabel.IsVisible = true;
			AvatarMsgNickLabel.Opacity = 1;
			AvatarMsgNickLabel.Text = _strArr[0];
			AvatarMsgDescriptLabel.Text = _strArr[1];
			// Growth takes 0.3 s. vAvatarMsgShow then waits 5 s and fades the label over 0.8 s,
			// and vAvatarMsgHide shows the next queued message.
			msgTween = AvatarMsgNickLabel.TweenProperty<Vector2>("Size").SetStartValue(new Vector2(0,0)).SetEndValue(new Vector2(310,64)).SetEasing(TweenEasingFunctions.EaseOutExpo).SetDuration(0.3f).Play().OnCompleted(vAvatarMsgShow);
		} else {
			msgQue.Add(_strArr);
		}
	}

	void vAvatarMsgShow(DaikonForge.Tween.TweenBase _tween){
		AvatarMsgNickLabel.TweenProperty<float>("Opacity").SetStartValue(1).SetEndValue(0).SetEasing(TweenEasingFunctions.Linear).SetDuration(0.8f).SetDelay(5).Play().OnCompleted(vAvatarMsgHide);
	}

	void vAvatarMsgHide(DaikonForge.Tween.TweenBase _tween){
		if(msgQue.Count > 0){// -> que new order
			// msgTween is cleared before AvatarMsg is called, so the queued message displays at
			// once instead of being queued again; it is removed only after it has started.
			msgTween = null;
			AvatarMsgNickLabel.IsVisible = false;
			AvatarMsg(msgQue[0]);
			msgQue.RemoveAt(0);
		} else {
			msgTween = null;
			AvatarMsgNickLabel.IsVisible = false;
		}
	}

	public void GameFinishNow(){
		CancelInvoke("vRunningTime");
	}

	void vRunningTime(){
		maxTime -= 0.01f;
		vTimeShow(maxTime);
		if(maxTime <= 0){
			// On reaching zero the timer stops and maxTime is refilled for the next draw.
			CancelInvoke("vRunningTime");
			maxTime = timeLimit;
		}
	}

	void vTimeShow(float _times){
		// The fill runs from 1 at a new draw down to 0 when the time is up.
		TimeSprite.FillAmount = _times/timeLimit;
	}

	void vBallListMove(){
		for(int i = 0; i < ballList.Count; i++){
			if(i == 0){
				ballList[0].GetComponent<BallPrefabScript>().StartPOS = ballList[0].RelativePosition;
				// The newest ball falls to the rightmost slot, and every other ball slides one
				// ball width left along the bottom of the pool.
				ballList[0].GetComponent<BallPrefabScript>().EndPOS = new Vector3(BallPoolContent.Size.x - ballList[i].Size.x, BallPoolContent.Size.y - ballList[0].Size.y, 0);
				ballList[0].GetComponent<BallPrefabScript>().BallFall();
			} else {
				ballList[i].GetComponent<BallPrefabScript>().StartPOS = new Vector3(ballList[i].RelativePosition.x, BallPoolContent.Size.y - ballList[i].Size.y ,0); 
				ballList[i].GetComponent<BallPrefabScript>().EndPOS = new Vector3(ballList[i].RelativePosition.x - ballList[i].Size.x, BallPoolContent.Size.y - ballList[i].Size.y ,0);
				ballList[i].GetComponent<BallPrefabScript>().BallMove();
			}
		}
	}

	void vCheckedMoved(){
		for(int i = 1; i < ballList.Count; i++){
			dfTweenVector3 tween = ballList[i].GetComponent<dfTweenVector3>();
			if(tween.State == dfTweenState.Playing){
				tween.Stop();
				ballList[i].RelativePosition = ballList[i].GetComponent<BallPrefabScript>().EndPOS;
			}
		}
	}

	void vNumberHandle(string _ballNum){
		for(int i = 0; i < 90; i++){
			// At most one cube is "now": the first one found is demoted to "done", then the cube
			// at the number minus 1 takes its place, so the number must parse to 1 through 90.
			if(numCubeList[i].CubeState == "now"){
				numCubeList[i].CubeState = "done";
				break;
			}
		}
		numCubeList[int.Parse(_ballNum)-1].CubeState = "now";
	}

	//Data Property
	public float DropTime{
		get{return timeLimit;}
		set{
			timeLimit = value; 
			maxTime = timeLimit;
		}
	}

	public int BingoNumber{
		get{return bingoNum;}
		set{bingoNum = value;}
	}

	public List<string> DrawedBallList{
		get{return drawnBallList;}
		set{
			// The assigned list becomes the history. A sprite name is appended for each number
			// using the same five-step cycle as GetNewBall, and reShowState makes the next draw
			// pop in the big ball.
			drawnBallList = value;
			textureIndexNum = 0;
			reShowState = true;
			for(int i = 0; i < drawnBallList.Count; i++){
				if(textureIndexNum == 5){
					textureIndexNum = 0;
				}
				dynamicTextureList.Add(ballTextureList[textureIndexNum]);
				textureIndexNum++;
			}
		}
	}

}

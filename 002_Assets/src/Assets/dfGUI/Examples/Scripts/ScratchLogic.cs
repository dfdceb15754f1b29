/*
 * Runs one round of a scratch card. ScratchDataInit resets the round's state, finds the three
 * cells that share a value, builds the cover texture, and records a per-pixel baseline for each
 * cell. Pan gestures move a hand sprite, switch mask-camera input on and off, and emit scrap
 * particles. When a gesture ends, the mask render texture is read back into mTex2d and
 * checkGrayRate measures how much of each cell is uncovered. Once every winning cell passes 70%,
 * the win path runs: it reports the card serial to the server, adds the reward to GameChips and
 * plays coins, and the coin callback then shows the buttons that raise OnGetMore or OnSwitchUI.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using DaikonForge.Tween;

public class ScratchLogic : MonoBehaviour
{
		[SerializeField]
		private Camera mUICamera;
		[SerializeField]
		private BottomPanel mBottomPanel;
		[SerializeField]
		private ScratchCardManager mScratchManager;
		[SerializeField]
		private ProgressLogic mProgress;
		[SerializeField]
		private dfPanel mRootPanel;
		[SerializeField]
		private Transform mRootTranform;
		[SerializeField]
		private dfPanel mLotteryPanel;
		[SerializeField]
		private dfTextureSprite mTextureSprite;
		[SerializeField]
		private dfSprite mAnimationSprite;
		[SerializeField]
		private Texture2D mEraser;
		[SerializeField]
		public GameObject mChipObject;
		[SerializeField]
		private dfPanGesture mPanGesture;
		[SerializeField]
		private List<Transform> mRewardIndexList;
		/// <summary>
		/// Only the value 2 makes InitFrontImage copy the cover image into mTex2d; for any other
		/// value the new texture is left as Texture2D creation leaves it.
		/// </summary>
		[SerializeField]
		private int mLotteryIndex;
		[SerializeField]
		private ParticleSystem m_Particle;

		[SerializeField]
		private dfButton mScratchBtn;
		[SerializeField]
		private dfButton mExitBtn;
		[SerializeField]
		private dfLabel mCommonLabel;
		[SerializeField]
		private dfLabel mHowMuchCard;
		[SerializeField]
		private dfSprite mScratchHandSprite;
		[SerializeField]
		private Sprite mHandSprite;
		[SerializeField]
		private PreAnimationScript mPreAnimation;

		[SerializeField]
		private Color mFrontColor = Color.white;

		//刮刮卡範圍
		[SerializeField]
		private List<Transform> mScratchRectList;



		[SerializeField]
		private GameObject mMaskCamera;
		[SerializeField]
		private Camera mMCamera;

		[SerializeField]
		private SpriteRenderer mScratchSprite;

		private RenderTexture mNewRT;
		/// <summary>
		/// Starts as the cover texture built in InitFrontImage and is replaced by a readback of
		/// mNewRT at each gesture end; checkGrayRate samples whichever texture is current.
		/// </summary>
		private Texture2D mTex2d;

		public event Action<string> OnSwitchUI;
		public event Action<string> OnGetMore;

		private float mChipLastTime = 0f;
		private Vector2 mScreenPoint;
		private Color[] mAreaPixels = null;
		private float mPercent = 0f;
		private int mScrapIndex = 0;

		private int mIndexWidth = 0;
		private int mIndexHeight = 0;
		private float mIndexPositionX = 0;
		private float mIndexPositionY = 0;
		/// <summary>
		/// Cell indices of the winning triple; empty when no value appears exactly three times, in
		/// which case checkGrayRate returns at once and no win is ever paid.
		/// </summary>
		private List<int> mRewardList = new List<int>();
		private List<Vector2> mScreenPointList = new List<Vector2>();
		/// <summary>
		/// One flag per cell pixel: 1 means still covered, 0 means counted as uncovered; flags only
		/// ever change from 1 to 0.
		/// </summary>
		private List<int[]> mColorAlphaList = new List<int[]>();

		/// <summary>
		/// Number of winning cells already credited; reaching mRewardList.Count triggers the payout
		/// exactly once per round.
		/// </summary>
		private int mRewardCheckNum = 0;
		private Vector2 mScreenSize = Vector2.zero;
		private List<GameObject> mScrapList = new List<GameObject>();
		private Color mNowScrapColor = Color.white;
		private List<Color[]> mAreaPixelsList = new List<Color[]>();

		private string[] mRewardMoneyArr;
		private string mScratchCardSN = string.Empty;

		private int mLotteryWidth { get { return (int)mLotteryPanel.Width; } }
		private int mLotteryHeight { get { return (int)mLotteryPanel.Height; } }

		private string mRewardMoney;
		private int mNowCard = 0;

		private bool mStep = true;
		private bool mNowScratching = false;
		private int mNicktest = 6;

		void Awake ()
		{
				mScreenSize = mLotteryPanel.GUIManager.GetScreenSize ();
				
				mPanGesture.PanGestureStart += OnPanGestureStart;
				mPanGesture.PanGestureMove += OnPanGestureMove;
				mPanGesture.PanGestureEnd += OnPanGestureEnd;

				mScratchBtn.Click += TakeMoreScratchUI;
				mScratchBtn.IsVisible = false;
				mScratchBtn.IsInteractive = false;

				mExitBtn.Click += BackProgress;
				mExitBtn.IsVisible = false;
				mExitBtn.IsInteractive = false;

				m_Particle.renderer.sortingLayerName = "LotteryCardParticle";


				// Integer division, so a 33-pixel-wide eraser gives halfWidth 16; ScratchLottery
				// uses these halves to centre the brush on the touch point.
				eraserW = mEraser.width;
				eraserH = mEraser.height;
				halfWidth = eraserW / 2;
				halfHeight = eraserH / 2;


				Coin = GetComponent<CoinManager>();
		}

		void OnDestroy ()
		{
				mPanGesture.PanGestureStart -= OnPanGestureStart;
				mPanGesture.PanGestureMove -= OnPanGestureMove;
				mPanGesture.PanGestureEnd -= OnPanGestureEnd;

				mScratchBtn.Click -= TakeMoreScratchUI;
				mExitBtn.Click -= BackProgress;
		}

		/// <summary>
		/// Starts a round and must follow Awake, which caches the screen size and eraser size.
		/// InitVar runs before the new data is stored because it empties mRewardMoneyArr and
		/// mRewardList.
		/// </summary>
		public void ScratchDataInit (string[] _rewardArr, string __sn, string _howManyCard, string _msg)
		{
				Application.targetFrameRate = 60;
				mNoMemory = false;
				InitVar ();

				mRewardMoneyArr = _rewardArr;
				mScratchCardSN = __sn;

				mRewardList = CheckReward (mRewardMoneyArr);

				// The count shown is the one given minus the card being scratched, clamped at
				// zero: "3" gives 2 and "0" gives 0; int.Parse throws on non-numeric text.
				mNowCard = int.Parse (_howManyCard);
				mNowCard--;
				if (mNowCard <= 0) {
						mNowCard = 0;
				}
				mHowMuchCard.Text = mNowCard.ToString ();

				//更新進度條的刮刮卡數量
				mProgress.RefreshCardNum = mNowCard;
				//更新現在擁有的刮刮卡數量
				mScratchManager.RefreshCardNum = mNowCard.ToString ();

				mCommonLabel.Text = "Get the same number 3 times to win the amount!";

				if (!mPreAnimation.HavePlay) {
						mPreAnimation.PlayAnimation ();
				}

				InitFrontImage ();

		}

		/// <summary>
		/// Picks the first value that occurs exactly three times and returns every index holding
		/// it. For {"10","5","10","20","10","5"}, "10" occurs three times, so it returns [0,2,4]
		/// and mRewardMoney becomes "10". A value that occurs four times does not match.
		/// </summary>
		private List<int> CheckReward (string[] _data)
		{
				List<int> valueList = new List<int> ();
				string targetNum = string.Empty;
				for (int i = 0; i < _data.Length; i++) {
						if (ArrayElementNum (_data [i], _data) == 3) {
								targetNum = _data [i];
								mRewardMoney = targetNum;
								break;
						}
				}

				valueList = _data.Select ((s, i) => new {
						i,
						s
				}).Where (t => t.s == targetNum).Select (t => t.i).ToList ();
				return valueList;

		}

		/// <summary>
		/// Counts the entries that are equal to _target as strings, so "05" and "5" are different
		/// values.
		/// </summary>
		private int ArrayElementNum (string _target, string[] _arr)
		{
				var matchingValues = from num in _arr
						where num == _target
						select num;
				return matchingValues.Count ();
		}





		/// <summary>
		/// Clears per-round state; mNoMemory is reset by ScratchDataInit and mRewardMoney is only
		/// overwritten when CheckReward finds a triple.
		/// </summary>
		private void InitVar ()
		{
				mChipLastTime = 0f;
				mAreaPixels = null;
				mPercent = 0f;
				mScrapIndex = 0;

				mNowScrapColor = Color.white;
				mStep = true;
				mIndexWidth = 0;
				mIndexHeight = 0;
				mIndexPositionX = 0;
				mIndexPositionY = 0;
				mRewardCheckNum = 0;
				mAreaPixels = null;

				if (mScreenPointList.Count > 0) {
						mScreenPointList.Clear ();
				}
				if (mColorAlphaList.Count > 0) {
						mColorAlphaList.Clear ();
				}
				if (mScrapList.Count > 0) {
						mScrapList.Clear ();
				}
				if (mAreaPixelsList.Count > 0) {
						mAreaPixelsList.Clear ();
				}
				if (mRewardList.Count > 0) {
						mRewardList.Clear ();
				}
				mRewardMoneyArr = new string[] {
				};
				mScratchCardSN = string.Empty;
		}

		//建構刮刮卡所需參數
		private void InitFrontImage ()
		{
				Debug.Log ("開始建立");
				mMaskCamera.GetComponent<MaskCamera> ().FirstFrame = true;
				//Creating a new RenderTexture that will contain the image that the camera can see
				mNewRT = new RenderTexture (768, 512, 16, RenderTextureFormat.ARGB32);
				//Assigning the previously created texture to the targetTexture in the camera.
				mMaskCamera.GetComponent<Camera> ().targetTexture = mNewRT;
				// The cover texture uses the lottery panel size, while the mask render target
				// above is fixed at 768x512.
				mTex2d = new Texture2D (mLotteryWidth, mLotteryHeight, TextureFormat.ARGB32, false);


				//建立刮刮卡圖層
				Texture2D scratchCardTex = Resources.Load("Textures/LotteryCard/bg_scratch_card_02", typeof(Texture2D)) as Texture2D;

				for (int x = 0; x < mLotteryWidth; x++) {
						for (int y = 0; y < mLotteryHeight; y++) {
								if (mLotteryIndex == 2) {
										mTex2d.SetPixel (x, y, scratchCardTex.GetPixel (x, y));
								}
						}
				}

				mTex2d.Apply ();

				//Assigning the previously rendered texture to the shader
				mScratchSprite.material.SetTexture ("_MaskTex", mNewRT);
				
				// The pivot (0,0) anchors the sprite at its bottom-left corner.
				mScratchSprite.sprite = Sprite.Create (mTex2d, new Rect (0f, 0f, mTex2d.width, mTex2d.height), new Vector2 (0f, 0f));
				
				// The size of every cell is taken from the first cell, so every cell is treated as
				// this size when reading pixel blocks.
				mIndexWidth = Mathf.FloorToInt (mRewardIndexList [0].GetComponent<dfControl> ().Size.x);
				mIndexHeight = Mathf.FloorToInt (mRewardIndexList [0].GetComponent<dfControl> ().Size.y);
				mIndexPositionX = mRewardIndexList [0].GetComponent<dfControl> ().RelativePosition.x;
				mIndexPositionY = mRewardIndexList [0].GetComponent<dfControl> ().RelativePosition.y;

				//取得各個遊戲試算決-相對指定UI攝影機的位置
				for (int i = 0; i < mRewardIndexList.Count; i++) {
						// mRewardMoneyArr is indexed per cell, so it needs at least as many
						// entries as mRewardIndexList.
						mRewardIndexList [i].GetComponent<RewardCheckScript> ().ResetMark (mRewardMoneyArr [i]);
						mScreenPointList.Add (GetRelativePos (mUICamera.WorldToScreenPoint (mRewardIndexList [i].position)));
				}

				//取得中獎遊戲試算決的個範圍的每個圖素
				for (int i = 0; i < mRewardList.Count; i++) {
						// The inner loop runs once for each winning index, so mColorAlphaList
						// gains rewardCount × cellCount arrays; checkGrayRate reads only the first
						// cellCount of them, which come from the first pass.
						mRewardIndexList [mRewardList [i]].GetComponent<RewardCheckScript> ().IsReward = true;

						for (int j = 0; j < mScreenPointList.Count; j++) {
								//取得第i個試算獎項的遊戲試算決塊，其所有畫素 -目前所在第j個試算決區域
								Color[] areaPixels = mTex2d.GetPixels (Mathf.FloorToInt (mScreenPointList [j].x), Mathf.FloorToInt (mScreenPointList [j].y), mIndexWidth, mIndexHeight);
								//記錄該試算決區域的所有畫素資訊
								mAreaPixelsList.Add (areaPixels);

								// Flooring makes only fully opaque pixels (alpha 1.0) start as 1;
								// any lower alpha starts as 0 and counts as already uncovered.
								int[] constColorAlpha = new int[areaPixels.Length];
								for (int k = 0; k < areaPixels.Length; k++) {
										constColorAlpha [k] = Mathf.FloorToInt (areaPixels [k].a);
								}
								mColorAlphaList.Add (constColorAlpha);
						}
				}
		}

		/// <summary>
		/// Converts a screen pixel into lottery-panel GUI space. With mScreenSize 1280x720 on a
		/// 1920x1080 screen, the rate is 0.667, so screen x 960 becomes GUI x 640, and the panel
		/// offset is then subtracted.
		/// </summary>
		private Vector2 GetRelativePos (Vector2 screenPos)
		{
				Vector2 screenRate = GetScreenRate ();
				float guiX = screenPos.x * screenRate.x;
				float guiY = screenPos.y * screenRate.y;
				float offsetX = mLotteryPanel.RelativePosition.x - Mathf.Abs (mRootPanel.RelativePosition.x);
				float offsetY = mLotteryPanel.RelativePosition.y;
				return new Vector2 (guiX - offsetX, guiY - offsetY);
		}

		/// <summary>
		/// Same conversion, plus a vertical correction based on the raw screen y. With root height
		/// 720, screen y 500 and panel y 100, touchOffsetY is (360 − 400) / 2 = −20, which moves
		/// the result 20 down.
		/// </summary>
		private Vector2 GetTouchRelativePos (Vector2 screenPos)
		{
				Vector2 screenRate = GetScreenRate ();
				float guiX = screenPos.x * screenRate.x;
				float guiY = screenPos.y * screenRate.y;
				float offsetX = mLotteryPanel.RelativePosition.x - Mathf.Abs (mRootPanel.RelativePosition.x);
				float offsetY = mLotteryPanel.RelativePosition.y;
				float touchOffsetY = (mRootPanel.Size.y / 2f - (screenPos.y - mLotteryPanel.RelativePosition.y)) / 2f;
				return new Vector2 (guiX - offsetX, guiY - offsetY - touchOffsetY);
		}

		/// <summary>
		/// Ratio of GUI size to device pixels for each axis.
		/// </summary>
		private Vector2 GetScreenRate ()
		{
				float rateX = mScreenSize.x / Screen.width;
				float rateY = mScreenSize.y / Screen.height;
				return new Vector2 (rateX, rateY);
		}

		private void OnPanGestureStart (dfPanGesture gesture)
		{
				// Below the threshold, scratching is disabled for the rest of the round: mNoMemory
				// blocks OnPanGestureMove until the next ScratchDataInit, and checkGrayRate still
				// evaluates the current texture.
				if ((int)BaseCamp.Instance.GetAvailableMemorySize < 10) {
						mNoMemory = true;
						mPanPoints.Clear ();
						mScratchSprite.material.SetTexture ("_MaskTex", null);
						mScratchHandSprite.GetComponent<SpriteRenderer> ().sprite = null;
						mNowScratching = false;
						mMaskCamera.GetComponent<MaskCamera> ().NowInput = false;
						checkGrayRate ();
						return;
				} else {
						mScratchHandSprite.GetComponent<SpriteRenderer> ().sprite = mHandSprite;
						mNowScratching = true;
						mMaskCamera.GetComponent<MaskCamera> ().NowInput = true;

						//刮卡範圍
						var __leftTop = (Vector2)mMCamera.ScreenToWorldPoint (mUICamera.camera.WorldToScreenPoint (mScratchRectList [0].position));
						var __rightTop = (Vector2)mMCamera.ScreenToWorldPoint (mUICamera.camera.WorldToScreenPoint (mScratchRectList [1].position));
						var __LeftDown = (Vector2)mMCamera.ScreenToWorldPoint (mUICamera.camera.WorldToScreenPoint (mScratchRectList [3].position));
						// Projects corner transforms from UI screen space into mask-camera world
						// space. Width is the x difference between entries 3 and 0, height is the
						// y difference between entries 1 and 0, so the list needs at least four
						// entries.
						mMaskCamera.GetComponent<MaskCamera> ().CanvasRect = new Rect (__leftTop.x, __leftTop.y, __LeftDown.x - __leftTop.x, __rightTop.y - __leftTop.y);
				}


		}

		Vector2 mNowPoint;

		/// <summary>
		/// Depends on OnPanGestureStart having set the hand sprite, since its texture rectangle is
		/// read here.
		/// </summary>
		private void OnPanGestureMove (dfPanGesture gesture)
		{
				if (mNoMemory) {
						return;
				}

				mNowPoint = mRootPanel.GUIManager.ScreenToGui (gesture.CurrentPosition);

				// Offsets place the hand graphic relative to the finger: width less 50, and half
				// height less 25.
				float mHandSpriteW = mScratchHandSprite.GetComponent<SpriteRenderer> ().sprite.textureRect.width - 50f;
				float mHandSpriteH = mScratchHandSprite.GetComponent<SpriteRenderer> ().sprite.textureRect.height / 2f - 25f;

				mScratchHandSprite.RelativePosition = new Vector2 (mNowPoint.x - mLotteryPanel.RelativePosition.x + mHandSpriteW, mNowPoint.y - mLotteryPanel.RelativePosition.y - mHandSpriteH);

				// Moves are buffered until six points are stored; the seventh move emits one
				// particle and ShowScratch empties the buffer, so one particle is emitted per
				// seven moves.
				if (mPanPoints.Count > 5) {
						ray = mUICamera.ScreenPointToRay(Input.mousePosition);
						
						if (Physics.Raycast(ray, out hitInfo, float.MaxValue)) {
							m_Particle.transform.position = hitInfo.point + new Vector3(0, -0.1f, 0);
							m_Particle.startColor = mNowScrapColor;
							m_Particle.Emit(1);
						}
						
						ShowScratch();
				} else {
					
						mPanPoints.Add (gesture.CurrentPosition);
				}

		}

		/// <summary>
		/// Working fields shared by Awake, the gesture handlers and ScratchLottery; eraser sizes
		/// are set once in Awake.
		/// </summary>
		Vector2 pixel;
		int eraserW;
		int eraserH;
		int halfWidth;
		int halfHeight;
		int chipCount;
		Color eraserColor;
		Color color;
		Ray ray;
		Vector3 target;
		RaycastHit hitInfo;
		CoinManager Coin;
		bool mNoMemory;

		List<Vector2> mPanPoints = new List<Vector2>();



		/// <summary>
		/// Emptying the buffer restarts the six-point count in OnPanGestureMove.
		/// </summary>
		private void ShowScratch ()
		{	
			mPanPoints.Clear();
		}






		/// <summary>
		/// Stops input and copies the mask render target into a new CPU texture, so that
		/// checkGrayRate can read pixels from it.
		/// </summary>
		private void OnPanGestureEnd (dfPanGesture gesture)
		{
				mPanPoints.Clear ();
				mScratchHandSprite.GetComponent<SpriteRenderer> ().sprite = null;
				mNowScratching = false;
				mMaskCamera.GetComponent<MaskCamera> ().NowInput = false;
				//Makes rendered the image become the active one
				RenderTexture.active = mNewRT;
				//Creating a texture that will contain the pixels of the rendered image
				int width = mNewRT.width;
				int height = mNewRT.height;
				Texture2D tex = new Texture2D (width, height, TextureFormat.ARGB32, false);
				//Filling "tex" with the pixels from newRT
				tex.ReadPixels (new Rect (0f, 0f, width, height), 0, 0);
				tex.Apply ();
				//上一筆的圖(封面圖仍在 sprite 上)
				if (mTex2d != mScratchSprite.sprite.texture) {
						// The original cover texture is still the sprite's texture, so it is kept;
						// later readbacks are destroyed when replaced.
						Destroy (mTex2d);
				}
				mTex2d = tex;

				mTex2d.Apply();

				// Uncovered area is evaluated only at gesture end, not during the drag.
				checkGrayRate ();
		}

		/// <summary>
		/// Erodes mTex2d under the eraser shape at a touch point; only eraser pixels with alpha
		/// above zero act.
		/// </summary>
		private void ScratchLottery(Vector2 position) {
				pixel = GetTouchRelativePos (position);

				chipCount = 0;

				for (int x = 0; x < eraserW; x++) {
						for (int y = 0; y < eraserH; y++) {
								eraserColor = mEraser.GetPixel (x, y);
								if (eraserColor.a > 0) {
										int targetX = (int)pixel.x - halfWidth + x;
										int targetY = (int)pixel.y - halfHeight + y;
										color = mTex2d.GetPixel (targetX, targetY);

										// Pixels outside the panel or already fully transparent
										// are skipped and do not count toward chipCount.
										if (targetX < 0 || targetY < 0 || targetX > mLotteryWidth || targetY > mLotteryHeight || color.a == 0f) {
												continue;
										}
										mNowScrapColor = color;
										// With mStep set, each pass removes a random 0.5–1 of
										// alpha: 1.0 minus 0.7 leaves 0.3, and the next pass
										// reaches 0. Otherwise the pixel is cleared at once.
										color.a = mStep ? Mathf.Max (0f, color.a - UnityEngine.Random.Range (0.5f, 1f)) : 0f;
										mTex2d.SetPixel (targetX, targetY, color);
												
										chipCount++;
												
								}
						}
				}
				mTex2d.Apply ();

				ray = mUICamera.ScreenPointToRay (Input.mousePosition);
				// Particles are emitted only when more than six pixels changed, tinted with the
				// last scraped colour.
				if (Physics.Raycast (ray, out hitInfo, float.MaxValue) && chipCount > 6) {
						m_Particle.transform.position = hitInfo.point + new Vector3 (0, -0.1f, 0);
						m_Particle.startColor = mNowScrapColor;
						m_Particle.Emit (1);
				}
		}








		/// <summary>
		/// For each cell, compares the current texture block with the stored flags and computes the
		/// uncovered fraction. A 40x40 cell has 1600 pixels, so 1121 uncovered pixels give 0.7006,
		/// which passes the 0.7 threshold.
		/// </summary>
		private void checkGrayRate ()
		{
				if (mRewardCheckNum >= mRewardList.Count) {
						return;
				}
				for (int j = 0; j < mScreenPointList.Count; j++) {
						mPercent = 0f;
						//取得指定區域的所有像素資料
						mAreaPixels = mTex2d.GetPixels (Mathf.FloorToInt (mScreenPointList [j].x), Mathf.FloorToInt (mScreenPointList [j].y), mIndexWidth, mIndexHeight);
						for (int i = 0; i < mColorAlphaList[j].Length; i++) {
								// A pixel counts as uncovered once it reads fully opaque in the
								// readback, and stays counted even if it changes later.
								if (mAreaPixels[i].a == 1f && mColorAlphaList[j][i] == 1) {
										mColorAlphaList[j][i] = 0;
								}
								if (mColorAlphaList[j][i] == 0) {
										mPercent = mPercent + 1;
								}
						}
						float mGrayRate = mPercent / mAreaPixels.Length;

						if (mGrayRate > 0.7f) {
								// Assumes mRewardList holds three entries, which CheckReward
								// guarantees whenever it is non-empty.
								if (j == mRewardList [0] || j == mRewardList [1] || j == mRewardList [2]) {
										if (!mRewardIndexList [j].GetComponent<RewardCheckScript> ().IsGetReward) {
												mRewardIndexList [j].GetComponent<RewardCheckScript> ().IsGetReward = true;
												mRewardCheckNum++;
										}
								}
								
								// Runs on every check for any cell above the threshold, winning or
								// not.
								mRewardIndexList [j].GetComponent<RewardCheckScript> ().ShowAni ();
						}
				}
				// After this block mRewardCheckNum equals the winning count, so later calls return
				// at the top and the payout cannot repeat.
				if (mRewardCheckNum >= mRewardList.Count) {
						//蓋版隱藏
						mMaskCamera.GetComponent<MaskCamera> ().ClearMask ();
						mAnimationSprite.IsVisible = true;

						mAnimationSprite.GetComponent<PopAniScript> ().ShowAni ("GetMoney", "$" + mRewardMoney);

						//停掉所有出手指動畫
						for (int i = 0; i < mRewardIndexList.Count; i++) {
								mRewardIndexList [i].GetComponent<RewardCheckScript> ().StopShowAni ();
						}

						ArrayList msg = new ArrayList ();
						msg.Add (mScratchCardSN);
						// The server message is the command name followed by a JSON array that
						// holds the card serial.
						BaseCamp.Instance.Send("scratchedCard " + JsonFx.Json.JsonWriter.Serialize(msg));

						//消籌碼動畫
						Coin.CoinQuantity = 50;
						Coin.MinCreateGap = 0.06f;
						Coin.MaxCreateGap = 0.08f;
						// CoinFallOver runs when the coin effect finishes and reveals the next
						// buttons.
						Coin.ShowCoinEffect (new Action (CoinFallOver));
						Application.targetFrameRate = 60;
						// mRewardMoney must be numeric, because int.Parse throws otherwise.
						BaseCamp.Instance.GameChips += int.Parse (mRewardMoney);
						mBottomPanel.InfosSettings ();
				}

		}



		//結束硬幣動畫
		void StopCoinAnimation (dfControl _dfcontrol, dfMouseEventArgs _args)
		{
				// Disables and detaches the click first, so only one click ends the coin effect
				// early.
				mAnimationSprite.IsInteractive = false;
				mAnimationSprite.Click -= StopCoinAnimation;
				Coin.StopCoinEffect (new Action (CoinFallOver));
		}



		//硬幣動畫結束
		void CoinFallOver ()
		{
				// With no cards left, the scratch button stays hidden and the exit button moves
				// into its slot; the exit button is shown in both cases.
				if (mNowCard <= 0) {
						mExitBtn.RelativePosition = mScratchBtn.RelativePosition;
				} else {
						mScratchBtn.IsVisible = true;
						mScratchBtn.IsInteractive = true;
				}
				mExitBtn.IsVisible = true;
				mExitBtn.IsInteractive = true;
		}

		//領取更多刮刮卡介面
		void TakeMoreScratchUI (dfControl _dfcontrol, dfMouseEventArgs _args)
		{
				mScratchBtn.IsVisible = false;
				mScratchBtn.IsInteractive = false;
				mExitBtn.IsVisible = false;
				mExitBtn.IsInteractive = false;
				//停掉得獎動畫
				mAnimationSprite.GetComponent<PopAniScript> ().StopAni ();

				// Invoke on an event with no subscriber throws, so a listener must be attached
				// before this button is clicked.
				OnGetMore.Invoke ("scratch");
		}

		//進度條介面
		void BackProgress (dfControl _dfcontrol, dfMouseEventArgs _args)
		{
				// Lowers the frame rate for the progress screen; ScratchDataInit raises it back to
				// 60.
				Application.targetFrameRate = 30;
				mScratchBtn.IsVisible = false;
				mScratchBtn.IsInteractive = false;
				mExitBtn.IsVisible = false;
				mExitBtn.IsInteractive = false;
				//停掉得獎動畫
				mAnimationSprite.GetComponent<PopAniScript> ().StopAni ();
				//更新進度條的刮刮卡數量
				mProgress.RefreshCardNum = mNowCard;
				//更新現在擁有的刮刮卡數量
				mScratchManager.RefreshCardNum = mNowCard.ToString ();
				// Pushes the final card count to both views before switching, so they match the
				// count after this round.
				OnSwitchUI.Invoke ("progress");
		}
}

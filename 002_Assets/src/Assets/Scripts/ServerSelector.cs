/*
 * Unlocks a hidden debug panel when the buttons are pressed in the order top, top, bottom, bottom,
 * with each press less than one second after the previous correct one. CheckStepIsRight moves
 * through the sequence and resets its timer, while Update drops a stalled sequence and opens the
 * panel once all four steps are done. Showing the panel attaches handlers to every server and
 * location button and raises ServerSelectorWakeUp(true). Chosen names are lowercased, shown in
 * mContent, and passed on through SelectServer or SelectLocation, whose listener in LoginManager
 * stores them in BaseCamp.
 */
using UnityEngine;

public class ServerSelector : MonoBehaviour
{
    [SerializeField]
    private dfButton mTopBtn;
    [SerializeField]
    private dfButton mBottomBtn;
    [SerializeField]
    private dfButton mConfirmBtn;
    [SerializeField]
    private dfLabel mContent;
    [SerializeField]
    private dfTextbox mCustomInput;
    [SerializeField]
    private GameObject mGroupPanel;
    [SerializeField]
    private GameObject mServerList;
    [SerializeField]
    private GameObject mLocationList;

    private string[] mCorrectList = new string[] { "top", "top", "bottom", "bottom" };
    private bool mIsStartEnter;
    private bool mIsDebugMode;
    /// <summary>
    /// mStep indexes mCorrectList and counts correct presses so far. mTimeCount holds the seconds
    /// since the last correct press.
    /// </summary>
    private int mStep;
    private float mTimeCount;
    private string mServerName = "ixvirex";
    private string mLocationName = "i";

    public event System.Action<bool> ServerSelectorWakeUp;
    public event System.Action<string> SelectServer;
    public event System.Action<string> SelectLocation;

    void Start()
    {
        mTopBtn.MouseDown += OnTopBtnMouseDown;
        mBottomBtn.MouseDown += OnBottomBtnMouseDown;
        mConfirmBtn.MouseDown += OnConfirmBtnMouseDown;
        mGroupPanel.GetComponent<dfPanel>().IsVisible = false;
    }

    void Update()
    {
        // Once mIsDebugMode is set, nothing here clears it, so the sequence check stops for good.
        // The fourth press is only acted on at the next frame, when mStep is 4 and less than one
        // second has passed.
        if (mIsStartEnter && !mIsDebugMode)
        {
            if (mTimeCount < 1f)
            {
                if (mStep >= 4)
                {
                    mIsDebugMode = true;
                    ShowSelectorView();
                }
            }
            else
            {
                mIsStartEnter = false;
                mStep = 0;
                mTimeCount = 0;
            }

            mTimeCount += Time.deltaTime;
        }
    }

    private void OnTopBtnMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
    {  
        CheckStepIsRight("top");
    }

    private void OnBottomBtnMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
    {
        CheckStepIsRight("bottom");
    }

    private void OnConfirmBtnMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (mCustomInput.Text != string.Empty)
        {
            // Clone Btn.

            GameObject cloneBtn = Instantiate(Resources.Load("Prefab/DebugPrefabs/CloneBtn")) as GameObject;
            dfButton btn = cloneBtn.GetComponent<dfButton>();
            btn.Text = mCustomInput.Text;
            btn.FocusBackgroundColor = new Color32(219, 196, 69, 255);
            dfControl newBtn = mServerList.GetComponent<dfControl>().AddPrefab(cloneBtn);
            newBtn.name = mCustomInput.Text;

            // Hiding first removes the handlers from existing buttons, and showing again attaches
            // them to all buttons, including the new clone. Each button therefore ends up with
            // exactly one handler, and listeners see ServerSelectorWakeUp false and then true.
            HideSelectorView();
            ShowSelectorView();

            // The typed name is applied only when SelectServer has a listener. It is lowercased
            // like the names from the list buttons.
            if (SelectServer != null)
            {
                mServerName = mCustomInput.Text.ToLower();
                UpdateConnectText();
                SelectServer(mServerName);
            }
        }
    }

    private void CheckStepIsRight(string keyType)
    {
        if (mIsDebugMode)
        { return; }

        if (!mIsStartEnter)
        {
            mIsStartEnter = true;
            mTimeCount = 0f;
        }

        string goalKey = mCorrectList[mStep];

        // A wrong key restarts the sequence from the beginning. For example, top then bottom
        // resets mStep to 0, and the next press must be top again.
        if (goalKey == keyType)
        {
            mStep = mStep + 1;
            mTimeCount = 0;
        }
        else
        {
            mIsStartEnter = false;
            mStep = 0;
            mTimeCount = 0;
        }
    }

    private void HideSelectorView()
    {
        mGroupPanel.GetComponent<dfPanel>().IsVisible = false;
        dfButton[] serverList = mServerList.GetComponentsInChildren<dfButton>();
        dfButton[] locationList = mLocationList.GetComponentsInChildren<dfButton>();

        for (int i = 0; i < serverList.Length; i++)
        {
            dfButton obj = serverList[i];
            obj.MouseDown -= OnServerBtnMouseDown;
        }

        for (int i = 0; i < locationList.Length; i++)
        {
            dfButton obj = locationList[i];
            obj.MouseDown -= OnLocationBtnMouseDown;
        }

        if (ServerSelectorWakeUp != null)
        {
            ServerSelectorWakeUp(false);
        }
    }

    private void ShowSelectorView()
    {
        mGroupPanel.GetComponent<dfPanel>().IsVisible = true;
        dfButton[] serverList = mServerList.GetComponentsInChildren<dfButton>();
        dfButton[] locationList = mLocationList.GetComponentsInChildren<dfButton>();

        for (int i = 0; i < serverList.Length; i++)
        {
            dfButton obj = serverList[i];
            obj.MouseDown += OnServerBtnMouseDown;
        }

        for (int i = 0; i < locationList.Length; i++)
        {
            dfButton obj = locationList[i];
            obj.MouseDown += OnLocationBtnMouseDown;
        }

        if (ServerSelectorWakeUp != null)
        {
            ServerSelectorWakeUp(true);
        }
    }

    private void OnLocationBtnMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (SelectLocation != null)
        {
            // The clicked button's GameObject name is the location value, so button names in the
            // list must match the location part of the host.
            mLocationName = control.name.ToLower();
            UpdateConnectText();
            SelectLocation(mLocationName);
        }
    }

    private void OnServerBtnMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (SelectServer != null)
        {
            //近ってうったら lower にする  全部小文字しか使えない
            mServerName = control.name.ToLower();
            UpdateConnectText();
            SelectServer(mServerName);
        }
    }

    /// <summary>
    /// The default server is shown by its name alone, while any other server is shown as
    /// server.location. For example, "alpha" and "i" give "alpha.i", the same prefix LoginManager
    /// builds into the debug URL.
    /// </summary>
    private void UpdateConnectText()
    {
        if (mServerName == "ixvirex")
        {
            mContent.Text = "ixvirex";
        }
        else
        {
            mContent.Text = mServerName + "." + mLocationName;
        }
    }
}

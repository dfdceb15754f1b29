/*
 * Handles the Escape (Android back) key with a stack of IMenuButton handlers. Update checks the
 * key each frame, and ExecuteBackQueue pops the most recently added handler and calls its
 * AndroidEscapeBack. When no handler is queued, it asks BaseCamp where the user is, logs a view
 * event and opens a two-button confirm dialog to quit, log out or leave the game. Both
 * OpenDialogGUI overloads keep at most one tracked dialog: a previous one is deleted before a new
 * DialogManager prefab is instantiated and initialised.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuButtonManager: MonoBehaviour {

    /// <summary>
    /// Used as a stack: AddBackQueue appends and ExecuteBackQueue takes from the end, so the last
    /// registered handler answers Escape first.
    /// </summary>
    private List<IMenuButton> mMemberList = new List<IMenuButton>();
    private bool IsCanDequeue = true;
    private bool isDialogOpen;
    private GameObject lastDialog;

    public static MenuButtonManager Instance {get; private set;}
    public bool IsDialogOpen
    {
        get { return isDialogOpen; }
        set
        {
            isDialogOpen = value;
            // Clearing the flag also forgets the tracked dialog, so the next OpenDialogGUI creates
            // a fresh one without deleting anything.
            if (!isDialogOpen) { lastDialog = null; }
        }
    }
    /// <summary>
    /// The last instance to wake replaces the static reference.
    /// </summary>
    private void Awake() { Instance = this; }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && IsCanDequeue)
        { ExecuteBackQueue(); }
    }
    public void AddBackQueue(IMenuButton member) { mMemberList.Add(member); }
    public void DelBackQueue(IMenuButton member)
    {
        if (mMemberList.Contains(member)) {
            mMemberList.Remove(member);
        }
    }

    public void ExecuteBackQueue()
    {
        if (mMemberList.Count > 0 && IsCanDequeue)
        {
            // The handler is removed before it is called, so one that registers itself again
            // inside AndroidEscapeBack ends up back on top.
            IMenuButton temp = mMemberList[mMemberList.Count - 1];
            mMemberList.RemoveAt(mMemberList.Count - 1);
            temp.AndroidEscapeBack();
        } else {
            // Reached when no handler is queued or dequeuing is off; an unlisted location does
            // nothing.
            switch (BaseCamp.Instance.GameLocation) {
                case BaseCamp.UserLocation.Login:
                    FunnelManager.Instance.GA_ViewTracking(GA.VIEW_ASK_LEAVEAPP);
                    OpenDialogGUI(CommandDialogManager.DialogType.TwoBtn, "Are you sure that you want to leave?", BaseCamp.Instance.GoAppQuit, null);
                    break;
                case BaseCamp.UserLocation.Lobby:
                    FunnelManager.Instance.GA_ViewTracking(GA.VIEW_ASK_LOGOUT);
                    OpenDialogGUI(CommandDialogManager.DialogType.TwoBtn, "Are you sure that you want to logout?", BaseCamp.Instance.GoBackLogin, null);
                    break;
                case BaseCamp.UserLocation.Game:
                    FunnelManager.Instance.GA_ViewTracking(GA.VIEW_ASK_LEAVEGAME);
                    OpenDialogGUI(CommandDialogManager.DialogType.TwoBtn, "Are you sure that you want to leave game?", BaseCamp.Instance.UserLeaveGame, null);
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// 1 、 同時間開啟多個dialog, 只會跳出一次前端. 但後端執行指定callback
    /// 2 、把function 掛在this dialog 終了
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_msg"></param>
    /// <param name="_ConfirmCallback"></param>
    /// <param name="_CancelCallback"></param>
    public void OpenDialogGUI(CommandDialogManager.DialogType _type, string _msg, System.Action _ConfirmCallback, System.Action _CancelCallback = null)
    {
        // Unity's overloaded == also treats a destroyed dialog as null, so a dialog that has
        // already closed itself lands in this branch too.
        if (lastDialog == null)
        {
            GameObject dialog = Instantiate(Resources.Load("Prefab/CommonPrefabs/DialogManager")) as GameObject;
            // The random suffix in 0..9999 only labels the instance; nothing here looks dialogs up
            // by name.
            dialog.name = "dialog" + UnityEngine.Random.Range(0, 10000);
            CommandDialogManager script = dialog.GetComponent<CommandDialogManager>();
            script.init(_type, _msg, _ConfirmCallback, _CancelCallback);
            lastDialog = dialog;
        }
        else
        {
            CommandDialogManager script = lastDialog.GetComponent<CommandDialogManager>();
            // The old dialog is deleted first, so only the newest message and callbacks stay on
            // screen.
            script.Delete();
            GameObject dialog = Instantiate(Resources.Load("Prefab/CommonPrefabs/DialogManager")) as GameObject;
            dialog.name = "dialog" + UnityEngine.Random.Range(0, 10000);
            script = dialog.GetComponent<CommandDialogManager>();
            script.init(_type, _msg, _ConfirmCallback, _CancelCallback);
            lastDialog = dialog;
        }
    }
    /// <summary>
    /// 前端callback 改寫後端callback
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_title"></param>
    /// <param name="_msg"></param>
    /// <param name="_btn1Action">Button 1 callback</param>
    /// <param name="_btn2Action">Button 2 callback</param>
    /// <param name="_btn1Name"></param>
    /// <param name="_btn2Name"></param>
    public void OpenDialogGUI(CommandDialogManager.DialogType _type, string _title, string _msg, System.Action _btn1Action,System.Action _btn2Action ,string _btn1Name, string _btn2Name)
    {
        if (lastDialog == null)
        {
            GameObject dialog = Instantiate(Resources.Load("Prefab/CommonPrefabs/DialogManager")) as GameObject;
            dialog.name = "dialog" + UnityEngine.Random.Range(0, 10000);
            CommandDialogManager script = dialog.GetComponent<CommandDialogManager>();
            // Unlike the other overload, this one passes a title and button labels, and binds the
            // two actions to the two buttons.
            script.init(_type, _msg, _btn1Action, _btn2Action, _btn1Name, _btn2Name, _title);
            lastDialog = dialog;
        }
        else
        {
            CommandDialogManager script = lastDialog.GetComponent<CommandDialogManager>();
            script.Delete();
            GameObject dialog = Instantiate(Resources.Load("Prefab/CommonPrefabs/DialogManager")) as GameObject;
            dialog.name = "dialog" + UnityEngine.Random.Range(0, 10000);
            script = dialog.GetComponent<CommandDialogManager>();
            script.init(_type, _msg, _btn1Action, _btn2Action, _btn1Name, _btn2Name, _title);
            lastDialog = dialog;
        }
    }
}

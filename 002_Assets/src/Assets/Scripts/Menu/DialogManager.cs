/*
 * Manages pop-up dialogs through a singleton component that is created on first use. Simple
 * dialogs (messages, button prompts, loading spinners) are built from prefabs, and only the latest
 * one is tracked, because each new one first hides the previous one. Prompt dialogs built by
 * DialogShow are pushed onto a list and raise EnableButtonEventHandler(false). DialogHide pops the
 * newest one and raises it with true. The event is invoked without a null check, so it needs a
 * subscriber before any prompt opens or closes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DialogManager : MonoBehaviour
{
    /// <summary>
    /// Raised with false when a prompt dialog opens, and with true when one closes or
    /// CallEnableButtonEvent runs; with no subscriber, invoking it throws NullReferenceException.
    /// </summary>
    public event Action<bool> EnableButtonEventHandler;
    
    /// <summary>
    /// Parent of the panels made by AddPrefabPanel and ChipsFallAniLoading; this class assigns it
    /// only when Instance creates the singleton.
    /// </summary>
    public static GameObject PopPanel_go = null;
    static DialogManager instance;

    /// <summary>
    /// The one simple dialog currently tracked; vSimpleDialogInit and ObjectLoading hide it before
    /// replacing it.
    /// </summary>
    SimpleDialog simpleDialog;
    /// <summary>
    /// Spinner sprite of the latest loading dialog, kept so that SimpleDialogHide can turn it off.
    /// </summary>
    dfSprite spriteLoading;
	ChipsFallAnimation animationDialog;
    /// <summary>
    /// Open prompt dialogs in creation order; DialogHide removes the last one, so the list acts as
    /// a stack.
    /// </summary>
    List<DialogMain> dialogPanels = new List<DialogMain>();

    public static DialogManager Instance
    {
        get
        {
            // The first access builds a GameObject named "DialogUI" that carries this component,
            // and caches "PopPanel"; later accesses return the same instance.
            if(instance == null)
            {
                GameObject instanceObj = new GameObject("DialogUI");
                instance = instanceObj.AddComponent<DialogManager>();
                PopPanel_go = GameObject.Find("PopPanel");
            }

            return instance;
        }
    }

    public GameObject AddPrefabPanel(string _prefabStr)
    {
        // The path adds "Panel" to the name, so "SimpleDialog" loads
        // "Prefab/CommonPrefabs/SimpleDialogPanel"; the new panel goes under PopPanel_go.
        GameObject _panel = Instantiate(Resources.Load("Prefab/CommonPrefabs/" + _prefabStr + "Panel")) as GameObject;
        _panel.transform.parent = PopPanel_go.transform;

        return _panel;
    }

    void vSimpleDialogInit()
    {
        // Hiding the previous dialog before the next one is created keeps one simple dialog
        // visible at a time.
        if((simpleDialog != null))
        {
            simpleDialog.Hide();
        }

        simpleDialog = AddPrefabPanel("SimpleDialog").AddComponent<SimpleDialog>();
    }

    /// <summary>
    /// 一個參數的dialog
    /// </summary>
    /// <param name="_msg">Message.</param>
    /// <param name="_sec">Seconds</param>
    public void SimpleMessage(string _msg, float _sec = 2.2f)
    {
        vSimpleDialogInit();

        simpleDialog.Content(_msg);
        // With the default of 2.2, the message closes itself after 2.2 seconds.
        simpleDialog.AutoCloseForSeconds(_sec);
    }

    public void SimpleMessage(string _msg, string _btn)
    {
        vSimpleDialogInit();

        simpleDialog.Content(_msg);
        // The button's handler is the dialog's own Hide, so clicking it only dismisses the
        // message.
        simpleDialog.Content(_btn, simpleDialog.Hide);
    }

    /// <summary>
    /// 一個參數一個點擊連結的dialog
    /// </summary>
    /// <param name="_msg">Message.</param>
    /// <param name="_btn">Button</param>
    /// <param name="_mouseHandler">Button event</param>
    public void SimpleAlertLinker(string _msg, string _btn, Action _mouseHandler)
    {
        vSimpleDialogInit();

        simpleDialog.Content(_msg);
        simpleDialog.Content(_btn, _mouseHandler);
    }

    /// <summary>
    /// 一個參數兩個可點擊連結的dialog
    /// </summary>
    /// <param name="_msg1">dialog message 1.</param>
    /// <param name="_mouseHandler1">Button event 1.</param>
    /// <param name="_msg2">dialog message 2.</param>
    /// <param name="_mouseHandler2">Button event 2.</param>
    public void SimpleInteractive(string _msg1, Action _mouseHandler1, string _msg2, Action _mouseHandler2)
    {
        vSimpleDialogInit();

        simpleDialog.Content(_msg1, _mouseHandler1);
        simpleDialog.Content(_msg2, _mouseHandler2);
    }

    /// <summary> 
    /// 開始載入流程：做轉圈圈loading的dialog.
    /// </summary>
    /// <returns>The loading.</returns>
    /// <param name="_msg">Message.</param>
    public bool SimpleLoading(string _msg, bool _isHideLightbox = false)
    {
        vSimpleDialogInit();

        simpleDialog.Content(_msg);
        
        // The prefab needs children named "loading" and "LightBoxBG"; the spinner is stored so
        // that SimpleDialogHide can hide it later.
        spriteLoading = simpleDialog.transform.FindChild("loading").GetComponent<dfSprite>();
        spriteLoading.IsVisible = true;

        if(_isHideLightbox)
        {
            simpleDialog.transform.FindChild("LightBoxBG").GetComponent<dfSprite>().IsVisible = false;   
        }

        // Always returns true.
        return true;
    }

	
    /// <summary>
    /// Works like SimpleLoading, but the dialog goes under the given transform instead of
    /// PopPanel_go, and its lightbox background is always hidden.
    /// </summary>
    public bool ObjectLoading(Transform panel_tf ,string msg)
    {
        if((simpleDialog != null))
        {
            simpleDialog.Hide();
        }

        GameObject _dialogObj = Instantiate(Resources.Load("Prefab/CommonPrefabs/SimpleDialogPanel")) as GameObject;
        simpleDialog = _dialogObj.AddComponent<SimpleDialog>();

        _dialogObj.transform.parent = panel_tf;

        simpleDialog.Content(msg);
        simpleDialog.transform.FindChild("LightBoxBG").GetComponent<dfSprite>().IsVisible = false;
        
        spriteLoading = simpleDialog.transform.FindChild("loading").GetComponent<dfSprite>();
        spriteLoading.IsVisible = true;

        return true;
    }
	/// <summary>
	/// 結束Loading的流程
	/// </summary>
    public void SimpleDialogHide()
    {
        if(simpleDialog != null)
        {
            // spriteLoading stays null until a loading dialog has been shown; otherwise the latest
            // spinner is hidden before the dialog itself.
            if(spriteLoading != null)
            {
                spriteLoading.IsVisible = false;   
            }

            simpleDialog.Hide();
        }
    }

    /// <summary> 
    /// 專門寫來用共用progressbar的
    /// </summary>
    /// <param name="msg">Message.</param>
    public void ChipsFallAniLoading(string msg)
    {
        GameObject _dialogObj = Instantiate(Resources.Load("Prefab/CommonPrefabs/ChipsFallDialogPanel")) as GameObject;
        // GetComponent is used instead of AddComponent, so the prefab must already carry
        // ChipsFallAnimation; the reference lets AnimationDialogHide close it.
        animationDialog = _dialogObj.GetComponent<ChipsFallAnimation>();
        
        _dialogObj.transform.parent = PopPanel_go.transform;
    }

    public void AnimationDialogHide()
    {
        if(animationDialog != null)
        {
            animationDialog.Hide();
        }
    }

    public void CallEnableButtonEvent()
    {
        EnableButtonEventHandler(true);
    }

    /// <summary>
    /// 建立提示dialog並加入dialog列表
    /// </summary>
    /// <param name="_dialogType">Dialog prefab name.</param>
    DialogMain vPromptDialogInit(string _dialogType)
    {
        // Buttons are disabled before the panel is created, and DialogHide enables them again.
        EnableButtonEventHandler(false);

        DialogMain _confirmDia = AddPrefabPanel(_dialogType).AddComponent<DialogMain>();
        dialogPanels.Add(_confirmDia);

        return _confirmDia;
    }

	/// <summary>
    /// 編輯照片的dialog
    /// </summary>
	/// <param name="_gaFunnelStr">GA統計的 ID </param>
    /// <param name="_btn1Name">Determinate right button string.</param>
    /// <param name="_action1">Click determinate event.</param>
    /// <param name="_btn2Name">Determinate left button string.</param>
    /// <param name="_action2">Click determinate event.</param>
	public void DialogPhotoEdit(string _gaFunnelStr, string _btn1Name, Action _action1, string _btn2Name, Action _action2)
    {
        // Hands the two actions to MenuButtonManager's photo dialog, then records a view of the
        // photo-choose screen.
        MenuButtonManager.Instance.OpenDialogGUI(CommandDialogManager.DialogType.Photo, string.Empty,  _action1, _action2);
        
        FunnelManager.Instance.GA_ViewTracking(GA.VIEW_LOBBY_PHOTO_CHOOSE);
    }
    
    /// <summary>
    /// 確認是否離開的dialog 放自定義文字為"是"跟"否"的選項
    /// </summary>
	/// <param name="_gaFunnelStr">GA統計的 ID </param>
    /// <param name="_title">Dialog title.</param>
    /// <param name="_content">Dialog content message.</param>
    /// <param name="_btn1Name">Determinate right button string.</param>
    /// <param name="_action1">Click determinate event.</param>
    /// <param name="_btn2Name">Determinate left button string.</param>
    /// <param name="_action2">Click determinate event.</param>
    public void DialogShow(string _gaFunnelStr, string _title, string _content, string _btn1Name, Action _action1, string _btn2Name, Action _action2)
    {
        DialogMain _confirmDia = vPromptDialogInit("CommonDialog");

        _confirmDia.Title = _title;
        _confirmDia.Content = _content;
		_confirmDia.GAFunnel_str = _gaFunnelStr;
        // Closing the dialog calls DialogHide, which pops the dialog from dialogPanels and enables
        // buttons again.
        _confirmDia.OffDialog_evt =  DialogHide;
        
        _confirmDia.ButtonInteractive(_btn1Name, _action1);
        _confirmDia.ButtonInteractive(_btn2Name, _action2);
    }

    /// <summary>
    /// 提示一個訊息的dialog 只有一個選項，可自定義
    /// </summary>
	/// <param name="_gaFunnelStr">GA統計的 ID </param>
    /// <param name="_title">Dialog title.</param>
    /// <param name="_content">Dialog content message.</param>
    /// <param name="_btn1Name">Button string.</param>
    /// <param name="_action1">Click button event.</param>
    public void DialogShow(string _gaFunnelStr, string _title, string _content, string _btn1Name, Action _action1)
    {
        DialogMain _confirmDia = vPromptDialogInit("CommonDialog");

        _confirmDia.Title = _title;
        _confirmDia.Content = _content;
        _confirmDia.GAFunnel_str = _gaFunnelStr;
        _confirmDia.OffDialog_evt = DialogHide;
          
        _confirmDia.ButtonInteractive(_btn1Name, _action1);
    }

    public void DialogHide()
    {
        // Removes the newest prompt; on an empty list, RemoveAt(-1) throws
        // ArgumentOutOfRangeException, so each call must match one earlier vPromptDialogInit.
        dialogPanels.RemoveAt(dialogPanels.Count - 1);

        EnableButtonEventHandler(true);
    }
    
    void vOnCancelEditPhotoFunnel()
    {
        // Pops the prompt and enables buttons again before the cancel event is tracked.
        DialogHide();
            
        FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_CANCEL_PHOTOEDIT);
    }
}

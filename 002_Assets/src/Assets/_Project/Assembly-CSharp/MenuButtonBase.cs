/*
 * Base class for back-button handlers. The explicit IMenuButton call logs and then forwards to the
 * virtual AndroidEscapeBack, so subclasses override that method, along with the empty Awake and
 * Start hooks.
 */
using UnityEngine;

public class MenuButtonBase : MonoBehaviour, IMenuButton {

    // IMenuButton Interface
    void IMenuButton.AndroidEscapeBack() { Debug.Log("MenuButtonBase IMenuButton.AndroidEscapeBack"); AndroidEscapeBack(); }

    // IMenuButton Interface override
    public virtual void AndroidEscapeBack() { Debug.Log("MenuButtonBase AndroidEscapeBack"); }

    #region To Override
    // MonoBehaviour override
    protected virtual void Awake() { }
    protected virtual void Start() { }
    #endregion

}

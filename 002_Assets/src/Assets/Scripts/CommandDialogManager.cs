/*
 * Shows one of three editor-assigned dialog panels by type, fills it through that panel's own
 * dialog component, and scales it up from 0.1 with a 0.4 second EaseOutBack tween. Both init
 * overloads go through InitializeDialog; the short overload passes an empty title and
 * "OK"/"Cancel" labels. Opening sets MenuButtonManager's dialog flag to true and OnDestroy sets it
 * back to false, so the flag follows this object's lifetime. Each shown dialog is added to the
 * back queue, and its CloseDialogViewer event is wired to Delete, which stops the popup tween and
 * destroys the whole object.
 */
using UnityEngine;
using DaikonForge.Tween;

public class CommandDialogManager : MonoBehaviour
{
	public enum DialogType
	{
		Msg,
		OneBtn,
		TwoBtn,
		Photo,
		RichText,
	}

	[SerializeField] private dfPanel m_SingleBtnType;
	[SerializeField] private dfPanel m_PhotoBtnType;
	[SerializeField] private dfPanel m_RichTextBtnType;

	private TweenBase popupTween;

	void OnDestroy()
	{
		MenuButtonManager.Instance.IsDialogOpen = false;
	}

	public void init( DialogType _type, string _msg, System.Action _confirm, System.Action _cancel )
	{
		InitializeDialog( _type, string.Empty, _msg, "OK", _confirm, "Cancel", _cancel );
	}

	public void init( DialogType _type, string _msg, System.Action _btn1Action, System.Action _btn2Action, string _btn1Name, string _btn2Name, string _title )
	{
		InitializeDialog( _type, _title, _msg, _btn1Name, _btn1Action, _btn2Name, _btn2Action );
	}

	public void Delete()
	{
		popupTween.Stop();
		GameObject.Destroy(this.gameObject);
	}

	private void InitializeDialog( DialogType _type, string _title, string _msg, string _btn1Name, System.Action _btn1Action, string _btn2Name, System.Action _btn2Action )
	{
		MenuButtonManager.Instance.IsDialogOpen = true;

		switch( _type )
		{
		// Msg, OneBtn and TwoBtn share one panel; the type is passed on, so that panel's component
		// chooses which buttons to show.
		case DialogType.Msg:
		case DialogType.OneBtn:
		case DialogType.TwoBtn:
			m_SingleBtnType.IsVisible = true;
			SingleBtnDialog singleBtnDialog = m_SingleBtnType.GetComponent<SingleBtnDialog>();
			singleBtnDialog.Initialize( _type, _msg, _btn1Name, _btn1Action, _btn2Name, _btn2Action );
			singleBtnDialog.CloseDialogViewer += this.Delete;
			SetTweenState( m_SingleBtnType );
			BaseCamp.MENU_BUTTON.AddBackQueue(singleBtnDialog);
			break;

		case DialogType.Photo:
			m_PhotoBtnType.IsVisible = true;
			PhotoDialog photoDialog = m_PhotoBtnType.GetComponent<PhotoDialog>();
			// The photo dialog receives only the two actions, so the title, message and button
			// names are dropped for this type.
			photoDialog.Initialize( _btn1Action, _btn2Action );
			photoDialog.CloseDialogViewer += this.Delete;
			SetTweenState( m_PhotoBtnType );
			BaseCamp.MENU_BUTTON.AddBackQueue(photoDialog);
			break;

		case DialogType.RichText:
			m_RichTextBtnType.IsVisible = true;
			RichtextDialog richtextDIalog = m_RichTextBtnType.GetComponent<RichtextDialog>();
			richtextDIalog.Initialize( _title, _msg, _btn1Name, _btn1Action, _btn2Name, _btn2Action );
			richtextDIalog.CloseDialogViewer += this.Delete;
			SetTweenState( m_RichTextBtnType );
			BaseCamp.MENU_BUTTON.AddBackQueue(richtextDIalog);
			break;
		}
	}

	private void SetTweenState( dfPanel panel )
	{
		// The popup tween is kept so that Delete can stop it before the object is destroyed.
		popupTween = panel.TweenScaleFrom( new Vector3( 0.1f, 0.1f, 0.1f ) ).SetEndValue( Vector3.one ).SetEasing( TweenEasingFunctions.EaseOutBack ).SetDuration( 0.4f ).OnCompleted( TweenScale_TweenCompleted );
		popupTween.Play();
	}

	private void TweenScale_TweenCompleted( TweenBase sender )
	{
	}
}

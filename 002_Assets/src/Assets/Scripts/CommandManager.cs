/*
 * A simpler message box with up to two buttons. init adds it to the back queue, so
 * AndroidEscapeBack destroys it. init shows no button for Msg, the confirm button for OneBtn and
 * both buttons for TwoBtn, then stores the actions, sets MenuButtonManager's dialog flag, and
 * grows the box from 30% of its size to full size over 0.3 seconds. This class subscribes its
 * button handlers only when that tween completes. Each handler runs its stored action if one is
 * set and then executes the back queue. OnDestroy drops both actions and clears the dialog flag.
 */
using UnityEngine;
using DaikonForge.Tween;

public class CommandManager : MonoBehaviour, IMenuButton
{
	public enum DialogType
	{
		Msg,
		OneBtn,
		TwoBtn,
	}

	[SerializeField] private dfLabel content;
	
	// 확인 버튼
	[SerializeField] private dfButton confirmBtn;

	// 취소 버튼
	[SerializeField] private dfButton cancelBtn;

	// 메시지를 담는 박스
	[SerializeField] private GameObject msgBox;

	// 각 버튼의 대리자
	private System.Action confirm;
	private System.Action cancel;

	// 팝업 보여주는 용도의 Tween
	private TweenBase popupTween;

	void Start () {
	}

	void OnDestroy()
	{
		confirm = null;
		cancel = null;
		MenuButtonManager.Instance.IsDialogOpen = false;
	}

	public void init( DialogType _type, string _msg, System.Action _confirm, System.Action _cancel )
	{
		BaseCamp.MENU_BUTTON.AddBackQueue(this);

		confirmBtn.IsVisible = false;
		cancelBtn.IsVisible = false;
		
		switch( _type )
		{
		case DialogType.Msg:
			break;
			
		case DialogType.OneBtn:
			confirmBtn.IsVisible = true;
			break;
			
		case DialogType.TwoBtn:
			confirmBtn.IsVisible = true;
			cancelBtn.IsVisible = true;
			break;
		}

		content.Text = _msg;

		confirm = _confirm;
		cancel = _cancel;

		MenuButtonManager.Instance.IsDialogOpen = true;

		dfControl msgBoxControl = msgBox.GetComponent<dfControl>();

		popupTween = msgBoxControl.TweenProperty<Vector2>("Size").SetStartValue( new Vector2( msgBoxControl.Size.x * 0.3f, msgBoxControl.Size.y * 0.3f ) ).SetEndValue( new Vector2( msgBoxControl.Size.x, msgBoxControl.Size.y ) ).SetEasing( TweenEasingFunctions.EaseOutBack ).SetDuration( 0.3f ).OnCompleted( vTweenScale_TweenCompleted );
		popupTween.Play();
	}

	public void Destroy()
	{
		popupTween.Stop();
		GameObject.Destroy(this.gameObject);
	}

	public void AndroidEscapeBack()
	{
		Destroy();
	}

	private void vTweenScale_TweenCompleted( TweenBase sender )
	{
		confirmBtn.MouseDown += ( c, e ) => {

			if( confirm != null )
			{
				confirm();
			}
			
			MenuButtonManager.Instance.ExecuteBackQueue();
		};

		cancelBtn.MouseDown += ( c, e ) => {

			if( cancel != null )
			{
				cancel();
			}

			MenuButtonManager.Instance.ExecuteBackQueue();
		};
	}
}

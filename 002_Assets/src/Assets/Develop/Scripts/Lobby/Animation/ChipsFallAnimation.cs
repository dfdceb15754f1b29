/*
 * Runs a looping lobby message. A typewriter effect spells out the text while the money stack and
 * a DropGoldEffect on the same object repeat a cycle: show for 3 s, fade out, then wait 3 s.
 * Content restarts both loops with a new text; Hide and OnDestroy stop the coroutines, the gold
 * tweens and the latest fade group.
 */
using UnityEngine;
using System.Collections;

using DaikonForge.Tween;

public class ChipsFallAnimation : MonoBehaviour {
    public dfSprite MoneyStack;
	private DropGoldEffect dropGoldEffect;
	private TweenGroup tweenGroup;
	
	void Start() {
        this.MoneyStack.GetComponent<dfControl>().IsVisible = true;
        
        // Must be assigned before Content, because StartCoroutine runs OnFadeOut up to its first
        // wait at once, and that calls dropGoldEffect.Play.
        this.dropGoldEffect = this.transform.GetComponent<DropGoldEffect>();
        this.Content("Your first game is about to begin...");
	}

    //訊息板
	public void Content(string msg) {
		// Clearing old coroutines first keeps only one typing loop and one fade loop alive.
		this.StopAllCoroutines();
		this.StartCoroutine(this.WordTypingAnimation(msg));
		this.StartCoroutine(this.OnFadeOut());
	}
	
	private IEnumerator OnFadeOut() {
		while (true) {
			this.MoneyStack.Opacity = 1;
			this.dropGoldEffect.Play();
			yield return new WaitForSeconds(3);
			this.vSetFadeOut(this.MoneyStack);
            yield return new WaitForSeconds(3);
		}
	}
	
	//Hide Function
	public void Hide() {
		this.StopAllCoroutines();
		this.dropGoldEffect.Destroy();
		if (this.tweenGroup != null) {
			this.tweenGroup.Stop();
		}
		Destroy(this.gameObject);
	}

	private void OnDestroy(){
		this.dropGoldEffect.Destroy();
		if (this.tweenGroup != null) {
			this.tweenGroup.Stop();
		}
		this.StopAllCoroutines();
	}
	
	private void vSetFadeOut(dfSprite _dfSprite) {
		// When the fade finishes, Reload sets every gold sprite back to opacity 0, ready for the
		// next Play.
		TweenBase _fadeOut = _dfSprite.TweenProperty<float>("Opacity").SetDuration(0.5f).SetStartValue(1f).SetEndValue(0f).SetDelay(0.3f).SetEasing(TweenEasingFunctions.Linear).OnCompleted(dropGoldEffect.Reload);
		
		tweenGroup = new TweenGroup().SetMode(TweenGroupMode.Concurrent).AppendTween(_fadeOut);
		tweenGroup.Play();
	}

	//打字機動畫
	private IEnumerator WordTypingAnimation(string typingWord) {
		int animation_num = 0;
		string word = string.Empty;
		dfLabel dfMSG_txt = this.transform.FindChild("MessageText").GetComponent<dfLabel>();
		dfMSG_txt.Text = typingWord + "_";
		yield return new WaitForSeconds(2);
		// Each 0.1 s adds one character, so the 36-character start text takes 3.6 s to type, then
		// holds 3 s and restarts from empty.
		while (true) {
			yield return new WaitForSeconds(0.1f);
			word += typingWord[animation_num];
			dfMSG_txt.Text = word + "_";
			animation_num++;
			if (animation_num == typingWord.Length) {
				word = string.Empty;
				animation_num = 0;
				yield return new WaitForSeconds(3);
			}
		}
	}
}

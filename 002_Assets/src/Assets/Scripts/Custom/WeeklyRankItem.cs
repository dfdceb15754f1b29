/*
 * A virtual-scroll tile that shows one RankVO row. Whenever the list recycles the tile,
 * OnScrollPanelItemVirtualize stops its pending downloads and rebinds it. The photo comes from a
 * default sprite name, from a texture cached on the RankVO, or from a download that then fills
 * that cache.
 */
using UnityEngine;
using System.Collections;

public class WeeklyRankItem : MonoBehaviour, IDFVirtualScrollingTile {
	[SerializeField] private dfPanel	control;
	[SerializeField] private dfLabel	rankLabel;
	[SerializeField] private dfLabel	nickNameLabel;
	[SerializeField] private dfLabel	scoreLabel;

	[SerializeField] private dfSprite	rankSprite;
	[SerializeField] private dfSprite	flagSprite;
	[SerializeField] private dfSprite	loadingSprite;
	[SerializeField] private dfSprite	defaultPhotoSprite;
	[SerializeField] private dfWebSprite photoSprite;

	private RankVO rankVO;
	private int index;

	public int VirtualScrollItemIndex { get; set; }

	public dfPanel GetDfPanel () {
		return control;
	}

	public void OnScrollPanelItemVirtualize (object backingListItem) {
		this.StopAllCoroutines ();
		loadingSprite.IsVisible = false;

		rankVO = (RankVO)backingListItem;
		// The rank is kept so that a download that finishes after the tile was rebound can be
		// recognised and dropped.
		index = rankVO.Rank;

		vUpdateData ();
	}

	private void vUpdateData () {
		// The top three scroll positions (0 to 2) use a rank sprite built from Rank, for example
		// "pic_rank_01"; later rows show the rank as text.
		if (VirtualScrollItemIndex > 2) {
			rankSprite.SpriteName = null;
			rankLabel.Text = rankVO.Rank.ToString ();
		} else {
			rankSprite.SpriteName = "pic_rank_0" + rankVO.Rank.ToString ();
			rankLabel.Text = string.Empty;
		}

		nickNameLabel.Text = rankVO.PlayerName;
		scoreLabel.Text = rankVO.ClimpTimes + "";
		flagSprite.SpriteName = "pic_rank_11";
		photoSprite.Texture = new Texture ();
		defaultPhotoSprite.SpriteName = null;

		if (rankVO.IsLoadPhoto) {
			OnPhotoLoading ();
		} else {
			defaultPhotoSprite.IsVisible = false;
		}
	}

	private void OnPhotoLoading () {
		// A non-empty DefaultPhoto takes precedence, and a download starts only when no cached
		// texture exists.
		if (rankVO.DefaultPhoto.Length > 0) {
			defaultPhotoSprite.IsVisible = true;
			defaultPhotoSprite.SpriteName = rankVO.DefaultPhoto;
		} else if (rankVO.PhotoTexture == null) {
			StartCoroutine (PlayerGraphSetting (index));
		} else {
			photoSprite.Texture = rankVO.PhotoTexture;
		}
	}

	private IEnumerator PlayerGraphSetting (int picIndex) {
		loadingSprite.IsVisible = true;

		WWW _request = new WWW (rankVO.PlayerPhoto);
		yield return _request;

		loadingSprite.IsVisible = false;
		if (!string.IsNullOrEmpty (_request.error)) {
			print ("載入失敗");
		} else {
			// If the tile now shows another rank, the texture is neither cached nor shown.
			if (picIndex == index) {
				Texture2D _photoTexture = _request.texture;
				rankVO.PhotoTexture = _photoTexture;
				photoSprite.Texture = _photoTexture;
			}
		}
	}
}

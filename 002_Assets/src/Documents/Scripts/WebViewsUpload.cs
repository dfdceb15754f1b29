/*
 * Reacts to each stage of a photo upload. Every result is logged as a camera or gallery event. A
 * loading dialog appears on start, and the earlier funnel view is tracked again after a cancel, an
 * error or a finished load. On success the photo is downloaded from its URL, stored per user in
 * PlayerPrefs, set as the user's photo, and the lobby info is refreshed.
 */
using UnityEngine;
using System.Collections;
using System;

public class WebViewsUpload : MonoBehaviour {
	
	private int photoTakeType;		// 1 : camera, 2 : gallery
	private string gaViewFunnel_str = string.Empty;
	
	
	/// <summary>
	/// IxvirexPhotoUpload's answer: "start", "cancelled", "error", or the uploaded photo's URL
	/// </summary>
	public void SelectPhotoResult(string _result)
	{
		// Any value other than 1 counts as gallery.
		bool isCamera = this.photoTakeType == 1;
		
		switch(_result)
		{
		case "start":
			FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, isCamera ? GA.LOBBYACTION_TAKE_PHOTO_UPLOAD_START : GA.LOBBYACTION_SELECT_PHOTO_UPLOAD_START);
			DialogManager.Instance.SimpleLoading("Uploading...");
			break;
		case "cancelled":
			FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, isCamera ? GA.LOBBYACTION_TAKE_PHOTO_UPLOAD_CANCELLED : GA.LOBBYACTION_SELECT_PHOTO_UPLOAD_CANCELLED);
			FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_CANCEL_PHOTOEDIT);
			DialogManager.Instance.SimpleDialogHide();
			FunnelManager.Instance.GA_ViewTracking(this.gaViewFunnel_str);
			break;
		case "error":
			FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, isCamera ? GA.LOBBYACTION_TAKE_PHOTO_UPLOAD_ERROR : GA.LOBBYACTION_SELECT_PHOTO_UPLOAD_ERROR);
			DialogManager.Instance.SimpleMessage("Upload failed, please try again later.", 2.2f);
			FunnelManager.Instance.GA_ViewTracking(this.gaViewFunnel_str);
			break;
		default:
			FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, isCamera ? GA.LOBBYACTION_TAKE_PHOTO_UPLOAD_SUCCESS : GA.LOBBYACTION_SELECT_PHOTO_UPLOAD_SUCCESS);
			// Any string other than the three keywords reaches vLoadPhoto as the photo's address.
			StartCoroutine(this.vLoadPhoto(_result));
			break;
		}
	}
	
	private IEnumerator vLoadPhoto(string _url)
	{
		BaseCamp baseCamp = BaseCamp.Instance;
		
		WWW request = new WWW(_url);
		yield return request;
		
		// A failed download leaves BaseCamp and PlayerPrefs as they were.
		if(!string.IsNullOrEmpty(request.error))
		{
			DialogManager.Instance.SimpleMessage("Upload failed, please try again later.", 2.2f);
			yield break;
		}
		
		PlayerPrefs.SetString("photo_url_" + baseCamp.UserID, _url);
		// The bytes are stored as Base64 text because PlayerPrefs holds only strings, ints and
		// floats. The keys include the user id, so each account keeps its own photo.
		PlayerPrefs.SetString("photo_texture_" + baseCamp.UserID, Convert.ToBase64String(request.bytes));
		baseCamp.UserPhoto = request.texture;
		baseCamp.UserDefaultPhoto = string.Empty;
		
		// LobbyMain is looked up on this object and its children; when none is found, the refresh
		// is skipped.
		LobbyMain lobbyMain = this.GetComponentInChildren<LobbyMain>();
		if(lobbyMain != null)
		{
			lobbyMain.RefreshInfos();
		}
		
		DialogManager.Instance.SimpleMessage("Edit successful!", 2.2f);
		FunnelManager.Instance.GA_ViewTracking(this.gaViewFunnel_str);
	}
	
	
	public int PhotoTakeType
	{
		get { return this.photoTakeType; }
		set { this.photoTakeType = value; }
	}
	
	public string GAViewFunnel_str
	{
		get { return this.gaViewFunnel_str; }
		set { this.gaViewFunnel_str = value; }
	}
}

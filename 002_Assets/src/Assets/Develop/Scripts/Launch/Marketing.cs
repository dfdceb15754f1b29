/*
 * Initializes three marketing SDKs with fixed IDs on Awake and reports a session to the trackers;
 * the session and conversion reports are sent again each time the app resumes.
 */
using UnityEngine;

public class Marketing : MonoBehaviour {
	private const string INMOBI_APP_ID = "YOUR_INMOBI_APP_ID";
	private const string MOBILE_APP_TRACKING_ADVERTISE_ID = "YOUR_MAT_ADVERTISER_ID";
	private const string MOBILE_APP_TRACKING_CONVERSION_KEY = "YOUR_MAT_CONVERSION_KEY";
	private const string MOBVISTA_APP_ID = "YOUR_MOBVISTA_APP_ID";
	
	private void Awake() {
		InMobiAndroid.Initialize(INMOBI_APP_ID);
		MobVistaAndroid.ConversionTrack(MOBVISTA_APP_ID);
		MATBinding.Init(MOBILE_APP_TRACKING_ADVERTISE_ID, MOBILE_APP_TRACKING_CONVERSION_KEY);
		MATBinding.MeasureSession();
	}

	private void OnApplicationPause(bool isPause){
		// Only a resume (isPause false) reports; pausing does nothing.
		if(false == isPause){
			MATBinding.MeasureSession();
			MobVistaAndroid.ConversionTrack(MOBVISTA_APP_ID);
		}
	}
}

/*
 * Forwards photo selection to IxvirexPhotoUploadAndroid. The session and the callback object and
 * method names are passed along unchanged into the native picker's intent, and CameraAvailable
 * reports whether the device declares any camera feature.
 */
using UnityEngine;

public static class IxvirexPhotoUpload
{
    public static void SelectPhotoFromCamera(string session, string callback_object, string callback_method)
    {
        IxvirexPhotoUploadAndroid.SelectPhotoFromCamera(session, callback_object, callback_method);
    }
    
    public static void SelectPhotoFromAlbum(string session, string callback_object, string callback_method)
    {
        IxvirexPhotoUploadAndroid.SelectPhotoFromAlbum(session, callback_object, callback_method);
    }

    public static bool CameraAvailable
    {
        get
        {
            return IxvirexPhotoUploadAndroid.CameraAvailable;
        }
    }
}

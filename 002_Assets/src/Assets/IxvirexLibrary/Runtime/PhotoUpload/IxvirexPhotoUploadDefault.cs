/*
 * Same public members as the Android version with no native work: both selections do nothing and
 * CameraAvailable always reports true.
 */
using UnityEngine;

public static class IxvirexPhotoUploadDefault
{
    public static void SelectPhotoFromCamera(string session, string callback_object, string callback_method)
    {
    }
    
    public static void SelectPhotoFromAlbum(string session, string callback_object, string callback_method)
    {
    }
    
    public static bool CameraAvailable
    {
        get
        {
            return true;
        }
    }
}

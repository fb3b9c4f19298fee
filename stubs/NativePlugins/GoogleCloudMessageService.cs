// Stand-in for the Android native plug-in's push messaging: there is no push service here, so registration fails.
using UnityEngine;

public class GoogleCloudMessageService : ISN_Singleton<GoogleCloudMessageService>
{
    public string registrationId { get; private set; }

    public void InitPushNotifications()
    {
        Debug.Log("GoogleCloudMessageService: init, sender id " + AndroidNativeSettings.Instance.GCM_SenderId);
    }

    public void RgisterDevice()
    {
        Debug.Log("GoogleCloudMessageService: registration failed, no push service");
        dispatchNextFrame("cloud_message_service_registration_failed");
    }
}

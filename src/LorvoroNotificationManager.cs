/*
 * Sets up push notifications and logs their outcome to a file. Awake copies the inspector values
 * into AndroidNativeSettings, subscribes to the registration failed and received events, and
 * initialises the push service. Start marks the platform as Android and requests device
 * registration. On success, the registration id is stored in the static PushId. OnTokenReceived
 * stores an iOS device token the same way and then unsubscribes itself. WriteText appends each
 * message as a line to IABLog/Notification.txt under persistentDataPath, creating the directory
 * and file when they are absent.
 */
using System.IO;

using UnityEngine;

public class LorvoroNotificationManager : MonoBehaviour {

	public string AppleId;
	public string GCM_SenderId;
	public bool EnableVibrationLocal;
	public bool EnableVibrationPush;

	public static LorvoroNotificationManager instance = null;

	public static string PushId = string.Empty;
	/// <summary>
	/// This value is static, and Start sets it to 1.
	/// </summary>
	public static int Platform = 0;  // 0: NONE, 1: Android, 2:IOS
	
	void Awake () 
	{
		instance = this;

		AndroidNativeSettings.Instance.GCM_SenderId = GCM_SenderId;
		AndroidNativeSettings.Instance.EnableVibrationPush = EnableVibrationPush;
		AndroidNativeSettings.Instance.EnableVibrationLocal = EnableVibrationLocal;

		GoogleCloudMessageService.instance.addEventListener ("cloud_message_service_registration_failed", OnRegFailed);
		GoogleCloudMessageService.instance.addEventListener ("cloud_message_service_registration_recived", OnRegstred);

		GoogleCloudMessageService.instance.InitPushNotifications ();
	}
	
	void Start () 
	{
		Platform = 1;
		GoogleCloudMessageService.instance.RgisterDevice ();
	}

	void OnRegFailed() {
		
		WriteText ("GCM Registration failed");
	}

	void OnRegstred() {

		PushId = GoogleCloudMessageService.instance.registrationId;
		WriteText ("GCM REG ID:" + PushId);
	}

	private void OnTokenReceived(CEvent e) {
		
		IOSNotificationDeviceToken token = e.data as IOSNotificationDeviceToken;
		// Overwrites any earlier PushId.
		PushId = token.tokenString;
		
		WriteText ("OnTokenReceived:" + token.tokenString);
		ISN_Singleton<IOSNotificationController>.instance.removeEventListener ("device_token_received", OnTokenReceived);
	}

	public void WriteText(string message)
	{
		
		FileInfo LogFile = null;
		StreamWriter strLog = null;
		if(!Directory.Exists(Application.persistentDataPath + "//IABLog"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "//IABLog");
		}
		
		// Both branches open the same path: CreateText starts a new file, and AppendText adds to
		// the existing one.
		if(!File.Exists (Application.persistentDataPath + "//IABLog//Notification.txt"))
		{
			LogFile = new FileInfo (Application.persistentDataPath + "//IABLog//Notification.txt");
			strLog = LogFile.CreateText();
		}
		else
		{
			LogFile = new FileInfo (Application.persistentDataPath + "//IABLog//Notification.txt");
			strLog = LogFile.AppendText();
		}
		
		strLog.WriteLine (message);
		strLog.Flush();
		strLog.Close();
		strLog.Dispose();
		
	}
}

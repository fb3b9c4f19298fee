// Stand-in for the Android native plug-in's settings asset: holds what the game sets.
public class AndroidNativeSettings
{
    private static AndroidNativeSettings _instance;

    public string base64EncodedPublicKey = string.Empty;
    public string GCM_SenderId = string.Empty;
    public bool EnableVibrationPush;
    public bool EnableVibrationLocal;

    public static AndroidNativeSettings Instance
    {
        get { return _instance ?? (_instance = new AndroidNativeSettings()); }
    }
}

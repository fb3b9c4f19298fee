// Stand-in for the iOS native plug-in's store and notification types, which the Android build only names.
public class IOSStoreKitResponse
{
    public string productIdentifier;
    public InAppPurchaseState state;
    public string receipt;
}

public class IOSStoreKitVerificationResponse
{
    public int status;
}

public class IOSProductTemplate
{
    public string id;
    public string currencyCode;
    public string price;
}

public class ISN_Result
{
    public bool IsSucceeded;
}

public class IOSNotificationDeviceToken
{
    public string tokenString;
}

public class IOSNotificationController : ISN_Singleton<IOSNotificationController>
{
}

// Stand-in for the Tapjoy SDK: never connected, logs what it is told.
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        // Nothing here connects to the Tapjoy service.
        public static bool IsConnected
        {
            get { return false; }
        }

        public static void SetUserID(string userId)
        {
            Debug.Log("Tapjoy: user id " + userId);
        }

        public static void SetUserLevel(int level)
        {
            Debug.Log("Tapjoy: user level " + level);
        }

        public static void TrackPurchase(string productId, string currencyCode, double price, string campaignId)
        {
            Debug.Log("Tapjoy: purchase " + productId + " " + price + " " + currencyCode);
        }
    }
}

// Stand-in for the Google Analytics v3 plug-in: logs the screens it is told about.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public string bundleVersion;

    public void LogScreen(string title)
    {
        Debug.Log("GoogleAnalyticsV3: screen " + title + " (version " + bundleVersion + ")");
    }
}

// Stand-in for the ads and statistics services: records what was reported.
using UnityEngine;

public static class AdDisplayController
{
    public static int AdvertsShowed;

    public static void NotifyAdvertShowed()
    {
        AdvertsShowed++;
        Debug.Log("ad: other games shown");
    }
}

public class StatManager : MonoBehaviour
{
    public void OtherGamesPanelOpenedEvent()
    {
        Debug.Log("stat: other games panel opened");
    }
}

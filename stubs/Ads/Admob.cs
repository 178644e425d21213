// Stand-in for the AdMob ad network's banner and interstitial objects, which cannot be reached here: no ad is
// shown, and an interstitial says so.
using UnityEngine;

public class AdmobVNTIS : MonoBehaviour
{
}

public class AdmobVNTIS_Interstitial : MonoBehaviour
{
    public void showInterstitial()
    {
        Debug.Log("ad network unavailable: no interstitial shown");
    }
}

// Stand-in for the AdMob ad service: an ad asked for is only printed.
using UnityEngine;

public class AdMobHelper : MonoBehaviour
{
    public void ShowInterstitial()
    {
        Debug.Log("Ad: interstitial shown");
    }
}

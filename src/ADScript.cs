/*
 * Wraps the Admob plugin: Start hooks the event callbacks and initializes banner and interstitial
 * units, and static methods let other scripts request ads without a reference.
 */
using UnityEngine;
using admob; 
using UnityEngine.SceneManagement;


public class ADScript : MonoBehaviour
{
  
    /// <summary>
    /// Set in Start, so the static methods rely on an ADScript having started first.
    /// </summary>
    public static Admob ad;  
    void Start()
    {
        // Assigned, not added: a reloaded scene replaces the handlers of the instance it destroyed.
        Admob.Instance().bannerEventHandler = onBannerEvent;
        Admob.Instance().interstitialEventHandler = onInterstitialEvent;
        Admob.Instance().rewardedVideoEventHandler = onRewardedVideoEvent;

        ad = Admob.Instance();
        ad.initAdmob("YOUR_ADMOB_BANNER_ID", "YOUR_ADMOB_INTERSTITIAL_ID");  

    }
   


    // Update is called once per frame
    void Update()
    {
       

    }


    public static void ShowNormalAD()
    {
        // Integer Random.Range excludes the maximum, so this yields 0 or 1: an even chance of a
        // banner at the top-left corner or an interstitial.
        int showOption = Random.Range(0, 2);
        if (showOption == 1)
        {
           
            Admob.Instance().showBannerAbsolute(admob.AdSize.Banner, 0, 0);
        }
        else
        {
            if (ad.isInterstitialReady())
            {
                ad.showInterstitial();
            }
            else
            {
                // Only starts a load; onInterstitialEvent shows the ad when it arrives if Paused
                // is still true, as it is after GameOver.
                ad.loadInterstitial();
            }
        }
    }

    public static void ShowVideoAD()
    {


        if (ad.isRewardedVideoReady())
        {
                ad.showRewardedVideo();
        }
        else
        {
            ad.loadRewardedVideo("YOUR_ADMOB_REWARDED_VIDEO_ID");  
        }

    }

    void onInterstitialEvent(string eventName, string msg)
    {
        if (eventName == AdmobEvent.onAdLoaded)
        {
            if (GameLogic.Paused)
            {
                Admob.Instance().showInterstitial();

            }
        }
    }

    private void onBannerEvent(string eventName, string msg)
    {

    }
    void onRewardedVideoEvent(string eventName, string msg)
    {

    }
}

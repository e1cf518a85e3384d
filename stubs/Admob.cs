// Stand-in for the Admob plug-in (admob): no network. One instance; a load makes that ad ready at once
// and raises its handler's onAdLoaded; a shown ad prints a line and is used up.
using System;

namespace admob
{
    public delegate void AdmobEventHandler(string eventName, string msg);

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public static class AdmobEvent
    {
        public const string onAdLoaded = "onAdLoaded";
    }

    public class Admob
    {
        static Admob instance;
        public AdmobEventHandler bannerEventHandler, interstitialEventHandler, rewardedVideoEventHandler;
        string bannerId, interstitialId, videoId;
        bool interstitialReady, videoReady;

        public static Admob Instance()
        {
            return instance ??= new Admob();
        }

        public void initAdmob(string bannerId, string interstitialId)
        {
            this.bannerId = bannerId;
            this.interstitialId = interstitialId;
        }

        /// <summary>
        /// The size argument is ignored and nothing is drawn; only the id and position are printed,
        /// where the plug-in shows a banner of that size.
        /// </summary>
        public void showBannerAbsolute(AdSize size, int x, int y)
        {
            Console.WriteLine("ad: banner " + bannerId + " shown at " + x + "," + y);
        }

        public bool isInterstitialReady()
        {
            return interstitialReady;
        }

        public void loadInterstitial()
        {
            interstitialReady = true;
            Console.WriteLine("ad: interstitial " + interstitialId + " loaded");
            interstitialEventHandler?.Invoke(AdmobEvent.onAdLoaded, "");
        }

        public void showInterstitial()
        {
            interstitialReady = false;
            Console.WriteLine("ad: interstitial " + interstitialId + " shown");
        }

        public bool isRewardedVideoReady()
        {
            return videoReady;
        }

        public void loadRewardedVideo(string id)
        {
            videoId = id;
            videoReady = true;
            Console.WriteLine("ad: rewarded video " + id + " loaded");
            rewardedVideoEventHandler?.Invoke(AdmobEvent.onAdLoaded, "");
        }

        public void showRewardedVideo()
        {
            videoReady = false;
            Console.WriteLine("ad: rewarded video " + videoId + " shown");
        }
    }
}

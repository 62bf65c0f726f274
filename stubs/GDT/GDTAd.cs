// Stand-in for the Tencent GDT ad SDK: what its video ads share. Loading reports loaded (or an
// error when the SDK was not started or the ad has no placement id); showing plays the ad to its
// end at once: shown, exposed, (clicked when the player taps it, rewarded,) completed, closed.
// A start ad also gives its view.
namespace Tencent.GDT
{
    public interface IAdListener
    {
        void OnAdLoaded();
        void OnError(AdError error);
        void OnAdShown();
        void OnAdExposured();
        void OnAdClicked();
        void OnVideoCompleted();
        void OnAdClosed();
    }

    public abstract class GDTAd
    {
        public readonly string PosId;
        public bool VideoMuted { get; private set; }

        protected GDTAd(string posId)
        {
            PosId = posId;
        }

        public void SetVideoMuted(bool muted)
        {
            VideoMuted = muted;
        }

        // The stand-in has no bidding, so an ad has no eCPM level.
        public string GetECPMLevel()
        {
            return null;
        }

        protected void Load(IAdListener listener)
        {
            if (!GDTSDK.Initialized)
            {
                listener.OnError(new AdError(1, "SDK not initialized"));
            }
            else if (string.IsNullOrEmpty(PosId))
            {
                listener.OnError(new AdError(2, "no placement id"));
            }
            else
            {
                listener.OnAdLoaded();
            }
        }

        protected void Play(IAdListener listener)
        {
            listener.OnAdShown();
            listener.OnAdExposured();
            if (GDTSDK.PlayerClicks())
            {
                listener.OnAdClicked();
            }
            if (listener is IRewardVideoAdListener rewardListener)
            {
                rewardListener.OnRewarded();
            }
            listener.OnVideoCompleted();
            listener.OnAdClosed();
        }
    }

    public interface IRewardVideoAdListener : IAdListener
    {
        void OnRewarded();
    }

    public interface IUnifiedInterstitialAdListener : IAdListener
    {
    }

    // No banner ad is made by the stand-in; the listener type is only named.
    public interface IUnifiedBannerAdListener
    {
    }

    public class RewardVideoAd : GDTAd
    {
        private IRewardVideoAdListener listener;

        public RewardVideoAd(string posId) : base(posId)
        {
        }

        public void SetListener(IRewardVideoAdListener listener)
        {
            this.listener = listener;
        }

        public void LoadAd()
        {
            Load(listener);
        }

        public void ShowAD()
        {
            Play(listener);
        }
    }

    // A start ad is a view that the app lays over its activity while the ad plays.
    public class SplashAd : GDTAd
    {
        private IAdListener listener;
        private readonly UnityEngine.AndroidJavaObject view = new UnityEngine.AndroidJavaObject("android.view.View");

        public SplashAd(string posId) : base(posId)
        {
        }

        public void SetListener(IAdListener listener)
        {
            this.listener = listener;
        }

        public UnityEngine.AndroidJavaObject GetAdView()
        {
            return view;
        }

        public void LoadAd()
        {
            Load(listener);
        }

        public void ShowAd()
        {
            Play(listener);
        }
    }

    public class UnifiedInterstitialAd : GDTAd
    {
        private IUnifiedInterstitialAdListener listener;

        public UnifiedInterstitialAd(string posId) : base(posId)
        {
        }

        public void SetListener(IUnifiedInterstitialAdListener listener)
        {
            this.listener = listener;
        }

        public void LoadFullScreenAd()
        {
            Load(listener);
        }

        public void ShowFullScreenAd()
        {
            Play(listener);
        }
    }
}

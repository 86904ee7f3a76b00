// Stand-ins for the ad services (Google Mobile Ads and Adfurikun's movie reward), which are not
// rebuilt here: they print what would be shown or hidden. A reward video reports FINISH then CLOSE,
// or NO_AD when the network is off (GAME_NETWORK=off).
using System.Collections;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom, Center }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize(0, 0);
        public AdSize(int width, int height) { }
    }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    /// <summary>Shows itself when its ad has loaded (at the end of the frame), unless hidden by then;
    /// Hide and Show print the change.</summary>
    public class BannerView
    {
        readonly string kind;
        bool loaded, hidden, shown, destroyed;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : this("banner") { }
        protected BannerView(string kind) { this.kind = kind; }
        public void LoadAd(AdRequest request) => World.SceneOps.Add(() => { loaded = true; Update(); });
        public void Show() { hidden = false; Update(); }
        public void Hide() { hidden = true; Update(); }
        public void Destroy() { Hide(); destroyed = true; }

        void Update()
        {
            bool show = loaded && !hidden && !destroyed;
            if (destroyed || shown == show) return;
            shown = show;
            Loop.Print("ad: " + kind + (show ? " shown" : " hidden"));
        }
    }

    public class NativeExpressAdView : BannerView
    {
        public NativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position) : base("native") { }
    }
}

public class AdfurikunMovieRewardUtility : MonoBehaviour
{
    public enum ADF_MovieStatus { NONE, PREPARE, FINISH, ERROR, CLOSE, NO_AD }

    GameObject source;

    public void setMovieRewardSrcObject(GameObject obj) => source = obj;

    public void playMovieReward()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Report(ADF_MovieStatus.NO_AD);
            return;
        }
        Loop.Print("ad: reward video shown");
        Report(ADF_MovieStatus.FINISH);
        Loop.Print("ad: reward video closed");
        Report(ADF_MovieStatus.CLOSE);
    }

    void Report(ADF_MovieStatus status) =>
        source.SendMessage("MovieRewardCallback", new ArrayList { (int)status, string.Empty, string.Empty });
}

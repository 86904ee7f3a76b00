/*
 * Shows a bottom AdMob smart banner and a centred native express ad, and plays rewarded videos
 * through AdfurikunMovieRewardUtility. Awake requests both ads and registers this GameObject with
 * the reward utility so that its status reports reach MovieRewardCallback. Hiding either ad
 * destroys its view and requests a fresh one, so a later Show acts on the new view. Reward
 * outcomes build up in _rewardState across callbacks until ResetRewardState clears it. Each
 * callback that leaves the text non-empty passes it to RewardedFunction.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class AdsManager : MonoBehaviour {

    /// <summary>
    /// Set in the inspector; Awake hands it this GameObject, and PlayVideoReward starts playback
    /// through it.
    /// </summary>
    public AdfurikunMovieRewardUtility AdfurikunRewardUtility;

    /// <summary>
    /// Only width and height are read, as dp sizes cast to int; the x and y of the rect are not
    /// used.
    /// </summary>
    public Rect AdMobNativeRect;

    private BannerView _bannerView;
    private NativeExpressAdView _nativeExpressAdView;

    public delegate void RewardDelegate(string state);            //デリゲートを宣言

    /// <summary>
    /// Invoked from MovieRewardCallback with the accumulated outcome text, such as
    /// "Completed:Closed".
    /// </summary>
    public RewardDelegate RewardedFunction;     //Delegateにメソッドを登録する用変数

    /// <summary>
    /// Built up across callbacks: FINISH appends "Completed", CLOSE appends ":Closed", NO_AD
    /// appends "Error", and ERROR replaces the whole text with "Error".
    /// </summary>
    private string _rewardState = string.Empty;

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        RequestBanner();
        RequestNativeExpressAdView();
        AdfurikunRewardUtility.setMovieRewardSrcObject(this.gameObject); //AdfurikunRewardUtilityにGameobjectを渡します。
    }
	
	// Update is called once per frame
	void Update () {
    }

    /// <summary>
    /// バナー読み込み
    /// </summary>
    private void RequestBanner()
    {
        string adUnitId = "ca-app-pub-0000000000000000/0000000000";
        // Replaces the field each call, so SetBannerView's reload swaps in a new view object.
        _bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        // Adリクエストでは広告をロードするためのリクエスト情報を作成。
        AdRequest request = new AdRequest
            .Builder()
            .AddTestDevice(AdRequest.TestDeviceSimulator)
            .AddTestDevice("YOUR_TEST_DEVICE_ID")
            .Build();
        // バナー広告をロードする。
        _bannerView.LoadAd(request);
    }

    /// <summary>
    /// ネイティブ広告広告読み込み
    /// </summary>
    void RequestNativeExpressAdView()
    {
        // 広告ユニットID
        string adUnitId = "ca-app-pub-0000000000000000/0000000001";

        // 広告サイズはdp単位で指定。
        float density = Screen.dpi / 160; // device density は dpi / 160
        //adSizeが最大350dpしか対応してない
        int adSizeDp_X = (int)AdMobNativeRect.width;
        int adSizeDp_Y = (int)AdMobNativeRect.height;

        // Centres the ad in pixels; with a 1080 px wide screen, 300 dp width and density 2, the ad
        // is 600 px wide and posX = (1080 - 600) * 0.5 = 240.
        float posX = ((Screen.width) - (int)(adSizeDp_X * density + 0.5f)) * 0.5f;
        float posY = ((Screen.height) - (int)(adSizeDp_Y * density + 0.5f)) * 0.5f;

        Debug.Log("density: " + density);
        Debug.Log("adSizeDp: " + adSizeDp_X + ", " + adSizeDp_Y);
        Debug.Log("adPos: " + posX + ", " + posY);
        // 広告表示位置はdp単位で指定。

        int posDpX = (int)(posX / density + 0.5f);
        // The +0.5 before the int cast rounds positive values to the nearest dp; in the example
        // above, 240 / 2 gives 120 dp.
        int posDpY = (int)(posY / density + 0.5f);

        // The size is given in dp from AdMobNativeRect, and placement comes from
        // AdPosition.Center.
        _nativeExpressAdView = new NativeExpressAdView(adUnitId, new AdSize(adSizeDp_X, adSizeDp_Y), AdPosition.Center);

        // Adリクエストでは広告をロードするためのリクエスト情報を作成。
        AdRequest request = new AdRequest
            .Builder()
            .AddTestDevice(AdRequest.TestDeviceSimulator) //シミュレータを、デバイスとテストモードに登録
            .AddTestDevice("YOUR_TEST_DEVICE_ID")  // iPhone未実機テスト端末
            .Build();
        // ネイティブ広告をロードする。
        _nativeExpressAdView.LoadAd(request);
        // The view stays invisible after loading until SetNativeAdView(true) calls Show.
        _nativeExpressAdView.Hide();   // 最初は非表示
    }

    /// <summary>
    /// バナー広告をトグル（バナー）
    /// </summary>
    public void SetBannerView(bool enabled)
    {
        if (enabled)
        {
            _bannerView.Show();
        }
        else
        {
            _bannerView.Hide();
            //表示設定はDestroyすると解除されるみたいなので、Destroy後に再度リクエスト・非表示処理も追加しました。
            _bannerView.Destroy();

            // RequestBanner assigns a new view to _bannerView, so the Hide that follows acts on
            // the reloaded banner and not on the destroyed one.
            RequestBanner();

            _bannerView.Hide();
        }
    }

    /// <summary>
    /// ネイティブ広告をトグル
    /// </summary>
    /// <param name="enabled"></param>
    public void SetNativeAdView(bool enabled)
    {
        if (enabled)
        {
            _nativeExpressAdView.Show();
        }
        else
        {
            _nativeExpressAdView.Hide();
            _nativeExpressAdView.Destroy();

            // No extra Hide is needed here, because RequestNativeExpressAdView hides the new view
            // itself.
            RequestNativeExpressAdView();
        }
    }

    /// <summary>
    /// エピソード選択のボタン押下したらビデオ広告再生
    /// </summary>
    public void PlayVideoReward(){
        Debug.Log("PlayVideoReward");
        // Playback is asynchronous; the outcome arrives later through MovieRewardCallback.
        AdfurikunRewardUtility.playMovieReward(); //ここで動画リワードの再生を行います。
    }

    /// <summary>
    /// 報酬状態をリセットする
    /// </summary>
    public void ResetRewardState(){
        _rewardState = string.Empty;
    }

    void MovieRewardCallback(ArrayList vars){
        // Expects vars[0] to be a boxed int status and vars[1] and vars[2] to be strings; any
        // other types make these casts throw.
        int statusCode = (int)vars[0]; //ステータスコードを取得
		string scenarioNumber = (string)vars [1];
		string per = (string)vars[2];

        Debug.Log("CallBack" + (AdfurikunMovieRewardUtility.ADF_MovieStatus)statusCode); //コールバックで呼び出されるかテスト

        switch((AdfurikunMovieRewardUtility.ADF_MovieStatus)statusCode){
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.NONE: //準備完了
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.PREPARE: // 再生可能状態
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.FINISH: // 再生完了
                Debug.Log("再生完了");
                _rewardState += "Completed";
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.ERROR: // 再生失敗
                Debug.Log("再生失敗");
                _rewardState = "Error";
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.CLOSE: // 広告を閉じた
                Debug.Log("閉じられた");
                _rewardState += ":Closed";
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.NO_AD: // 広告無し
                _rewardState += "Error";
                Debug.Log("準備できてないよ。");
                break;
            default:
                // Unlisted status codes leave without touching the state or calling the delegate.
                return;
        }

        // NONE and PREPARE leave the text unchanged, so they still fire the delegate if earlier
        // callbacks left text in place.
        if (_rewardState != string.Empty)
        {
            RewardedFunction(_rewardState);
        }
    }
}

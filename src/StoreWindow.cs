/*
 * A store view for two in-app purchases, ad removal and the extra chapter, that handles the
 * purchase callbacks from Unity IAP. On opening it warns when there is no network and disables the
 * buttons of items already recorded as purchased. A completed purchase is matched by the last
 * dot-separated part of its product ID, then recorded by setting a purchase flag and writing the
 * save data. Restore asks the Apple store to restore transactions on iPhone, macOS and tvOS, then
 * grants each button's product that has a receipt. WaitScreen is hidden at the start of each
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Utage;

using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class StoreWindow : UguiView
{
    public GameObject dialogOk;

    // 通信中画面表示用パネル
    public GameObject WaitScreen;

    public Button RemoveAdsButton;
    public Button ExChapterButton;
    public Button RestoreButton;

    private void OnOpen()
    {
        // The dialog is only shown; the rest of OnOpen still runs. The window closes when the
        // dialog's button is pressed.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SystemUi.GetInstance().OpenDialog1Button(
                "ネットワークに接続されていません",
                "閉じる",
                () =>
                {
                    Close();
                }
            );
        }

        // 通信中画面の非表示
        WaitScreen.SetActive(false);

        SaveManager sm = SaveManager.Instance;
        CustomSaveData saveObj = sm.GetSaveData();

        // Only ever sets interactable to false, based on the saved purchase flags.
        if (saveObj.PurchasedRemoveAds)
        {
            RemoveAdsButton.interactable = false;
        }

        if (saveObj.PurchasedExChapter)
        {
            ExChapterButton.interactable = false;
        }
    }

    public void OnTapClose()
    {
        Close();
    }

    public void SetWaitScreen(bool enable)
    {
        WaitScreen.SetActive(enable);
    }

    // 購入が成功した際に Unity IAP から呼ばれるメソッド
    public void OnPurchaseCompleted(Product product)
    {
        SetWaitScreen(false);

        // 購入時に指定した商品ID
        string productId = product.definition.id;

        // 商品IDから実際に指定した名前と同じ部分のみの文字列表記に変換
        string[] array = productId.Split('.');
        // An ID ending in ".remove_ads" gives "remove_ads". An ID with no dot gives the whole ID,
        // which falls to the default case unless it matches exactly.
        string itemType = array[array.Length - 1];

        Debug.Log("Start OnPurchaseCompleted:" + itemType);

        // 商品ごとの処理を登録する
        // switchの値は Unity IAP で登録した商品名を使用し、
        // 各case内では付与を行うための関数を呼び出します
        switch (itemType)
        {
            case "remove_ads":
                Debug.Log("PurchaseCompleted: " + itemType);
                PurchaseRemoveAds();
                break;

            case "release_story":
                Debug.Log("PurchaseCompleted: " + itemType);
                PurchaseExChapter();
                break;

            default:
                Debug.Log("PurchaseCompleted. Bad not found item: " + productId);
                break;
        }

        // 無料アイテムの場合はダイアログを出す
        SystemUiDialog1Button dialogOkScript =
            dialogOk.GetComponent<SystemUiDialog1Button>();
        // The success dialog opens only when the product has no receipt. A product with a receipt
        // is granted without it.
        if (product.hasReceipt == false)
        {
            dialogOkScript.Open(
                "正常に購入されました。",
                "閉じる",
                () =>
                {
                    // NOP
                });
        }
    }

    // 購入が失敗した際に Unity IAP から呼ばれるメソッド
    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        SetWaitScreen(false);

        // 購入時に指定した商品ID
        string productId = product.definition.id;

        // Every failure reason shows the same dialog, and the reason goes only to the log.
        SystemUiDialog1Button dialogOkScript =
            dialogOk.GetComponent<SystemUiDialog1Button>();
        dialogOkScript.Open(
            "購入処理が完了しませんでした。",
            "閉じる",
            () =>
            {
                // NOP
            });

        Debug.Log("purchaseFailed: " + productId + " Reason: " + reason.ToString());
    }

    // 広告除去アイテム
    void PurchaseRemoveAds()
    {
        SaveManager sm = SaveManager.Instance;
        CustomSaveData saveObj = sm.GetSaveData();
        // Disables the button, hides the banner through the AdsManager in the scene, sets the flag
        // and writes the save. Title and the scenario ad handlers read that flag to keep ads
        // hidden later.
        RemoveAdsButton.interactable = false;
        AdsManager am = FindObjectOfType<AdsManager>();
        am.SetBannerView(false);
        saveObj.PurchasedRemoveAds = true;
        sm.WriteSaveData();
    }

    // エピローグチャプター解放アイテム
    void PurchaseExChapter()
    {
        SaveManager sm = SaveManager.Instance;
        CustomSaveData saveObj = sm.GetSaveData();
        ExChapterButton.interactable = false;
        // PurchasedExChapter is the flag ChapterSelect.StartExChapter checks before letting the
        // extra chapter start.
        saveObj.PurchasedExChapter = true;
        sm.WriteSaveData();
    }

    public void OnPurchaseRestore()
    {
        SetWaitScreen(true);

        // iPhone, macOS and tvOS players make the Apple restore request. Every other platform
        // calls the completion handler directly with true, which then checks each product's
        // current receipt.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.tvOS)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = IAPButton.IAPButtonStoreManager.Instance.ExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions(OnTransactionsCustomRestored);
        }
        else
        {
            Debug.Log("OnPurchaseRestore: Other iOS.");
            OnTransactionsCustomRestored(true);
        }
    }

    private void OnTransactionsCustomRestored(bool success)
    {
        Debug.Log("Transactions restored " + success);

        SetWaitScreen(false);
        // On failure only the wait screen is hidden, and no dialog appears.
        if (success)
        {
            // Remove Ads
            IAPButton ibRemoveAds = RemoveAdsButton.GetComponent<IAPButton>();
            // Product IDs come from the IAPButton components on the two buttons, so restore checks
            // whatever product each button is set to buy.
            Product productRemoveAds = IAPButton.IAPButtonStoreManager.Instance.GetProduct(ibRemoveAds.productId);
            if (productRemoveAds.hasReceipt)
            {
                PurchaseRemoveAds();
            }

            // Ex-Chapter
            IAPButton ibExChapter = ExChapterButton.GetComponent<IAPButton>();
            Product productExChapter = IAPButton.IAPButtonStoreManager.Instance.GetProduct(ibExChapter.productId);
            if (productExChapter.hasReceipt)
            {
                PurchaseExChapter();
            }

            SystemUiDialog1Button dialogOkScript =
                dialogOk.GetComponent<SystemUiDialog1Button>();
            // The restored dialog appears on success even when neither product had a receipt.
            dialogOkScript.Open(
                "購入情報を復元しました。",
                "閉じる",
                () =>
                {
                    // NOP
                });
        }
    }
}

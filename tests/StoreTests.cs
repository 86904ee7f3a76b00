/*
 * Tests the store screen against a test store. Pay grants a receipt on a product from the IAP
 * button store manager, so only a later click on that product's button succeeds. The tests cover
 * the network being off, a click with no receipt failing, purchases staying after Start, and
 * restore.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests : Play
{
    static void Pay(string productId) => IAPButton.IAPButtonStoreManager.Instance.GetProduct(productId).GrantReceipt();

    [Fact]
    public void WithTheNetworkOffTheStoreSaysSoAndItsButtonClosesIt()
    {
        // With GAME_NETWORK set to off, the store shows a one-button dialog instead of opening,
        // and its button closes it.
        Environment.SetEnvironmentVariable("GAME_NETWORK", "off");
        var shown = Type("Title OnTapFirst", "Title OnTapStore", "Dialog1Button OnTapButton1");
        Assert.Contains("dialog: ネットワークに接続されていません [閉じる]", shown);
        Assert.Null(GameObject.Find("StoreWindow"));
    }

    [Fact]
    public void AnUnpaidPurchaseFailsAndAPaidOneIsGrantedAndSaved()
    {
        // This click comes before any Pay, so the purchase fails and the flag stays false.
        var shown = Type("Title OnTapFirst", "Title OnTapStore", "RemoveAdsButton OnPointerClick");
        Assert.Contains("dialog: 購入処理が完了しませんでした。 [閉じる]", shown);
        Assert.False(Save.PurchasedRemoveAds);

        Pay(Scenes.RemoveAdsId);
        // After Pay the same click succeeds: it hides the banner, sets the flag and disables the
        // button.
        shown = Type("dialogOk OnTapButton1", "RemoveAdsButton OnPointerClick");
        Assert.Contains("ad: banner hidden", shown);
        Assert.True(Save.PurchasedRemoveAds);
        Assert.False(Find<UnityEngine.UI.Button>("RemoveAdsButton").interactable);

        Pay(Scenes.ExChapterId);
        Type("ExChapterButton OnPointerClick");
        Assert.True(Save.PurchasedExChapter);

        // After the restart both buttons stay disabled, as the purchases were kept in the save.
        Start();
        Type("Title OnTapFirst", "Title OnTapStore");
        Assert.False(Find<UnityEngine.UI.Button>("RemoveAdsButton").interactable);
        Assert.False(Find<UnityEngine.UI.Button>("ExChapterButton").interactable);
        Type("StoreWindow OnTapClose");
        Assert.Null(GameObject.Find("StoreWindow"));
    }

    [Fact]
    public void RestoreGrantsWhatHasAReceipt()
    {
        // Only the extra chapter has a receipt, so restore grants it and leaves remove-ads false.
        Pay(Scenes.ExChapterId);
        var shown = Type("Title OnTapFirst", "Title OnTapStore", "StoreWindow OnPurchaseRestore");
        Assert.Contains("dialog: 購入情報を復元しました。 [閉じる]", shown);
        Assert.True(Save.PurchasedExChapter);
        Assert.False(Save.PurchasedRemoveAds);
    }
}

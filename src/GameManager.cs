/*
 * Provides sharing and review helpers. A bundled image from streaming assets, or a fresh
 * screenshot, is copied to a readable file path and handed to SocialConnector with text and a URL;
 * RequestReview opens the Android store page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GameManager : MonoBehaviour
{
    public bool debugMode;

    [SerializeField] private string iOSAppId;
    [SerializeField] private string androidProductId;
    [SerializeField] private string shareText;
    [SerializeField] private string shareUrl;
    [SerializeField] private string shareImageFile;

    public Camera ClearCamera;
    public Camera SpriteCamera;
    public Camera UICamera;

    void Start()
    {
    }

    void Update()
    {

    }

    public IEnumerator RequestShare()
    {
        yield return StartCoroutine(CreateShare(shareText, shareUrl, Application.streamingAssetsPath + "/" + shareImageFile));
    }

    public IEnumerator RequestCapturedShare(string text)
    {
        yield return StartCoroutine(CreateCapturedShare(shareText, shareUrl, "shareimage.png"));
    }

    /// <summary>
    /// CaptureScreenshot with a bare file name writes into persistentDataPath on mobile, which is
    /// why that path is passed on.
    /// </summary>
    IEnumerator CreateCapturedShare(string text, string url, string fileName)
    {
        yield return CreateCapture(fileName);
        RequestShare(text, url, Application.persistentDataPath + "/" + fileName);
    }

    IEnumerator CreateShare(string text, string url, string textureUrl)
    {
        // WWW is used because streaming assets can sit inside the app package, where plain file
        // APIs cannot read them; the bytes are then copied to the temporary cache.
        var www = new WWW(textureUrl);
        yield return www;

        string imagePath = Application.temporaryCachePath + "/shareimage.png";
        System.IO.File.WriteAllBytes(imagePath, www.bytes);
        www.Dispose();

        yield return new WaitForEndOfFrame();
        RequestShare(text, url, imagePath);
    }

    //共有依頼
    public void RequestShare(string text, string url, string textureUrl)
    {
        SocialConnector.SocialConnector.Share(text, url, textureUrl);
    }

    IEnumerator CreateCapture(string fileName)
    {

        //Textureを作るためにフレーム最後に待機
        yield return new WaitForEndOfFrame();
        Application.CaptureScreenshot(fileName);
        //キャプチャが終わるのを待つ
        yield return new WaitForEndOfFrame();

    }

    public void RequestReview()
    {
        // The store link is built from androidProductId.
        Application.OpenURL("market://details?id=" + androidProductId);
    }

    bool CanReviewInApp()
    {
        return false;
    }
}

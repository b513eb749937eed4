/*
 * Records a GIF through a GIFElement while a dedicated camera and canvas are shown, and renders a
 * separate watermark image before each save. StartRecord turns on the GIF camera and canvas and
 * starts capture. PauseRecord turns them off and pauses, either at once or after a delay.
 * SaveRecord first renders the watermark canvas into the shared static watermark texture and waits
 * for a frame end; only then does it ask the GIFElement to save, so the watermark shows the
 * current daily puzzle percent and rank.
 */
using AppAdvisory.VSGIF;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GifManager : MonoBehaviour
{
    public Camera CameraForGIF;
    public Canvas CanvasForGIF;
    public TextMeshProUGUI DailyTimeText;
    public GIFElement gifElement;

    public Canvas CanvasForWatermark;
    public Camera CameraForWatermark;

    public TextMeshProUGUI percentText;
    public TextMeshProUGUI rankText;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before the first Awake and after the
    /// object is destroyed.
    /// </summary>
    public static GifManager Instance { get; private set; }

    public static readonly bool IsOn = true;

    /// <summary>
    /// Static, so they are created once and kept across GifManager instances; both are sized to the
    /// GIF width and m_Height when first made.
    /// </summary>
    public static RenderTexture waterMarkRT;
    public static Texture2D waterMarkTexture;

    void Awake ()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void setDailyTimeText(string text)
    {
        DailyTimeText.text = text;
    }

    IEnumerator PauseAfterSecond (float delay)
    {
        yield return new WaitForSeconds(delay);
        PauseRecord();
    }

    public void StartRecord()
    {
        CanvasForGIF.gameObject.SetActive(true);
        // The render texture is created only on the first recording and reused afterwards; it is
        // twice the GIF size in each direction, so a 320 by 240 GIF renders into a 640 by 480
        // target.
        if(CameraForGIF.targetTexture == null)
            CameraForGIF.targetTexture = new RenderTexture(gifElement.gifSettings.width * 2, gifElement.m_Height * 2, 8, RenderTextureFormat.ARGB32);
        CameraForGIF.gameObject.SetActive(true);

        gifElement.Record();
    }

    public void PauseRecord (float delay)
    {
        StartCoroutine(PauseAfterSecond(delay));
    }

    public void PauseRecord()
    {
        CanvasForGIF.gameObject.SetActive(false);
        CameraForGIF.gameObject.SetActive(false);

        gifElement.Pause();
    }

    public void SaveRecord (string filename)
    {
        StartCoroutine(DoSaveRecord(filename));
    }

    IEnumerator DoSaveRecord (string filename)
    {
        yield return StartCoroutine(MakeWatermarkTexture());

        yield return new WaitForEndOfFrame();

        gifElement.Save(filename);
    }

    public void ShareGIF (string filename, string shareText)
    {
        gifElement.ShareGIF(ShareType.Native, filename, shareText);
    }

    IEnumerator MakeWatermarkTexture ()
    {
        percentText.text = DailyPuzzleManager.PercentText;
        // A rank of zero or below shows "-" instead of a number.
        rankText.text = DailyPuzzleManager.Rank > 0 ? DailyPuzzleManager.Rank.ToString() : "-";

        var h = Screen.height;

        if (waterMarkRT == null)
        {
            waterMarkRT = new RenderTexture(
                gifElement.gifSettings.width,
                gifElement.m_Height,
                0,
                RenderTextureFormat.ARGB32);
            waterMarkRT.wrapMode = TextureWrapMode.Clamp;
            waterMarkRT.filterMode = FilterMode.Bilinear;
            waterMarkRT.anisoLevel = 0;

            CameraForWatermark.targetTexture = waterMarkRT;
        }

        if (waterMarkTexture == null)
        {
            waterMarkTexture = new Texture2D(
                gifElement.gifSettings.width,
                gifElement.m_Height,
                TextureFormat.RGB24,
                true);
            waterMarkTexture.hideFlags = HideFlags.HideAndDontSave;
            waterMarkTexture.wrapMode = TextureWrapMode.Clamp;
            waterMarkTexture.filterMode = FilterMode.Bilinear;
            waterMarkTexture.anisoLevel = 0;
        }

        CanvasForWatermark.gameObject.SetActive(true);
        CameraForWatermark.gameObject.SetActive(true);

        // Waiting for the frame end lets the newly enabled canvas and updated labels be processed
        // before the camera is rendered by hand.
        yield return new WaitForEndOfFrame();

        CameraForWatermark.Render();

        // ReadPixels copies from whichever render texture is active, so the watermark target is
        // made active for the copy; Apply uploads the pixels, and the active target is reset to
        // null afterwards.
        RenderTexture.active = waterMarkRT;
        waterMarkTexture.ReadPixels(new Rect(0f, 0f, waterMarkRT.width, waterMarkRT.height), 0, 0);
        waterMarkTexture.Apply();
        RenderTexture.active = null;

        yield return new WaitForEndOfFrame();

        // Both are hidden again after one more frame, so the watermark UI is shown only during
        // this capture.
        CanvasForWatermark.gameObject.SetActive(false);
        CameraForWatermark.gameObject.SetActive(false);
    }
}

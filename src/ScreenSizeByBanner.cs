/*
 * Shrinks a stretched RectTransform from the bottom by the height of a banner ad unless the game
 * is ad-free. Start gets this object's rect and its parent's rect and removes the component if
 * either is missing. It then applies the size once, and SetSize can be called again when the
 * banner state changes.
 */
using UnityEngine;
using System.Runtime.CompilerServices;


[RequireComponent(typeof(RectTransform))]
public class ScreenSizeByBanner : MonoBehaviour
{
    RectTransform rt;
    RectTransform canvasRT;

    // Start is called before the first frame update
    void Start()
    {
        rt = GetComponent<RectTransform>();
        if(rt == null)
        {
            Destroy(this);
            return;
        }

        canvasRT = rt.parent.GetComponent<RectTransform>();
        if(canvasRT == null)
        {
            Destroy(this);
            return;
        }

        SetSize(!GameIAPManager.IsAdFree);
    }

    public void SetSize(bool hasBanner)
    {
        if(hasBanner)
        {
            float height = CalculateBannerHeight();

            // Offsets are measured from the anchors. A positive offsetMin y raises the bottom edge
            // above the banner, while the top stays flush.
            rt.offsetMax = new Vector2(0.0f, 0.0f);
            rt.offsetMin = new Vector2(0.0f, height);
        }
        else
        {
            rt.offsetMax = new Vector2(0.0f, 0.0f);
            rt.offsetMin = new Vector2(0.0f, 0.0f);
        }
    }

    float CalculateBannerHeight()
    {
        // Converts 50 density-independent units to pixels (dpi / 160) and then into canvas units.
        // For example, at 320 dpi this is 100 px; on a 2000 px screen with a 1000-unit canvas,
        // that gives 50.
        float height = Screen.dpi / 160.0f * 50.0f;
        height = height * canvasRT.rect.height / Screen.height;

        return height;
    }

}

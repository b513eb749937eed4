using AppAdvisory.VSGIF;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
/*  It shows textures of a GIFElement frame by frame in a RawImage component attached to it.
    It will display original size as a default. Modify imageScale if you need to show texture in different size.
    GifPreview.cs is an independent script from GifElement.cs. But there are parts that are actually the same in two scripts. */
public class GifPreview : MonoBehaviour
{
    private RawImage image;

    private GIFElement gifElement;

    private void Awake()
    {
        // Removes itself when no GIFElement or RawImage exists, since the loop needs both.
        gifElement = FindObjectOfType<GIFElement>();
        if (gifElement == null)
        {
            Destroy(this);
        }

        image = GetComponent<RawImage>();
        if (image == null)
        {
            Destroy(this);
        }
    }

    private void OnEnable()
    {
        // Awake's Destroy takes effect only at the end of the frame.
        if (gifElement != null)
        {
            StartCoroutine(AnimTextures());
        }
    }

    private void OnDisable()
    {
        // Stops the loop and clears the image so a re-enable starts from the first frame.
        StopAllCoroutines();
        image.texture = null;
    }

    //Waits WaitTime for each texture in the GifElement.M_ListTexture list.
    private IEnumerator AnimTextures()
    {
        while (true)
        {
            for (int i = 0; i < gifElement.m_listText.Count; i++)
            {
                var t = gifElement.m_listText[i];

                image.texture = t;
                // Example: 10 frames per second gives 0.1 seconds per frame.
                float waitTime = 1.0f / gifElement.gifSettings.framePerSecond;
                yield return new WaitForSeconds(waitTime);
            }
            // Prevents a tight endless loop in a single frame when the list is empty.
            yield return null;
        }
    }
}

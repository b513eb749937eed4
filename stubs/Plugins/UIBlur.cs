// Stand-in for the UI blur effect (the blur behind panels, a renderer effect): nothing is drawn; NeedUpdate only counts
// the requests to redraw the blur.
using UnityEngine;

public class UIBlur : MonoBehaviour
{
    /// <summary>How many times a redraw of the blur was asked for.</summary>
    public static int UpdateRequests { get; private set; }

    public static void NeedUpdate()
    {
        UpdateRequests++;
    }
}

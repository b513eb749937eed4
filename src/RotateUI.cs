using UnityEngine;
using System.Runtime.CompilerServices;

public class RotateUI : MonoBehaviour
{
    /// <summary>
    /// Degrees per second; deltaTime keeps the spin speed the same at any frame rate.
    /// </summary>
    public float angleVelocity = 120.0f;

    private RectTransform rt;

    // Start is called before the first frame update
    void Start()
    {
        rt = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        if(rt)
        {
            rt.Rotate(new Vector3(0, 0, angleVelocity * Time.deltaTime));
        }
    }
}

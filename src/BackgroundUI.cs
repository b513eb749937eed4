/*
 * Each frame samples the scene's Background at 0, 0.5 and 1 and copies those colors into two
 * gradients, so Up runs top to middle and Down runs middle to bottom.
 */
using UnityEngine;

public class BackgroundUI : MonoBehaviour
{
    Background background;
    public UiEffect.GradientColor Up;
    public UiEffect.GradientColor Down;

    void Awake()
    {
        background = FindObjectOfType<Background>();
    }

    void Update()
    {
        Color up = background.Evaluate(0f);
        Color mid = background.Evaluate(0.5f);
        Color down = background.Evaluate(1f);

        Up.colorTop = up;
        Up.colorBottom = mid;
        Down.colorTop = mid;
        Down.colorBottom = down;
    }
}

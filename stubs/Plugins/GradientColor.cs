// Stand-in for the gradient UI effect (UiEffect.GradientColor): a mesh effect that tints a graphic with a gradient; nothing
// is drawn, the colours are kept.
using UnityEngine;
using UnityEngine.UI;

namespace UiEffect
{
    public class GradientColor : BaseMeshEffect
    {
        public Color colorTop = Color.white;
        public Color colorBottom = Color.white;
        public Color colorLeft = Color.white;
        public Color colorRight = Color.white;
    }
}

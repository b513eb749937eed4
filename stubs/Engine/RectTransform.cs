// Stand-in for Unity's RectTransform: anchors, pivot and size of a UI element; rect is worked out from the parent (a root canvas spans the Screen).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal Vector2 anchorMinV = new Vector2(0.5f, 0.5f), anchorMaxV = new Vector2(0.5f, 0.5f);
        internal Vector2 sizeDeltaV = new Vector2(100f, 100f), pivotV = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        Rect ParentRect()
        {
            if (parentT is RectTransform p) return p.rect;
            return new Rect(0f, 0f, 0f, 0f);
        }
        bool IsRootCanvas { get { return !(parentT is RectTransform) && go != null && go.GetComponent<Canvas>() != null; } }

        public Rect rect
        {
            get
            {
                Vector2 size;
                // Any root canvas takes the Screen size here, whatever its render mode; in Unity
                // only a screen-space canvas does, while a world-space canvas keeps its own size.
                if (IsRootCanvas) size = new Vector2(Screen.width, Screen.height);
                else
                {
                    Rect pr = ParentRect();
                    size = new Vector2(pr.width * (anchorMaxV.x - anchorMinV.x) + sizeDeltaV.x, pr.height * (anchorMaxV.y - anchorMinV.y) + sizeDeltaV.y);
                }
                return new Rect(-pivotV.x * size.x, -pivotV.y * size.y, size.x, size.y);
            }
        }

        // Where the anchors put the pivot in the parent's local space.
        Vector2 AnchorReference()
        {
            if (IsRootCanvas) return Vector2.zero;
            Rect pr = ParentRect();
            return new Vector2(pr.x + pr.width * Mathf.Lerp(anchorMinV.x, anchorMaxV.x, pivotV.x),
                               pr.y + pr.height * Mathf.Lerp(anchorMinV.y, anchorMaxV.y, pivotV.y));
        }

        public Vector2 anchoredPosition
        {
            get { Vector2 r = AnchorReference(); return new Vector2(localPositionV.x - r.x, localPositionV.y - r.y); }
            set { Vector2 r = AnchorReference(); localPositionV = new Vector3(value.x + r.x, value.y + r.y, localPositionV.z); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDeltaV, pivotV); }
            set
            {
                Vector2 d = value - offsetMin;
                sizeDeltaV -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - pivotV);
            }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDeltaV, Vector2.one - pivotV); }
            set
            {
                Vector2 d = value - offsetMax;
                sizeDeltaV += d;
                anchoredPosition += Vector2.Scale(d, pivotV);
            }
        }
    }
}

// Stand-in for Unity's Canvas (UnityEngine): nothing drawn.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
    }
}

// Stand-in for Unity's UIBehaviour (UnityEngine.EventSystems): the MonoBehaviour base of the uGUI components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}

// Stand-in for UnityEngine.EventSystems (Unity UI): UI behaviour base, event system, event trigger,
// pointer event data.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    // Holds the selected object; the first enabled event system is the current one, as in Unity.
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
        }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        void OnEnable()
        {
            systems.Add(this);
        }

        void OnDisable()
        {
            systems.Remove(this);
        }
    }

    // What the event system passes with a pointer event; the receivers here read nothing of it.
    public class PointerEventData
    {
    }

    // Only named by src (`using static`); no trigger entries are used.
    public class EventTrigger : MonoBehaviour
    {
    }
}

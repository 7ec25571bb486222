// Stand-in for UnityEngine.EventSystems (Unity UI package): the EventSystem component and the pointer
// event data the UI's Button takes. Written for this project.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
        /// <summary>The last enabled EventSystem (null when none is enabled: UI input is off).</summary>
        public static EventSystem current { get { return enabledSystems.Count > 0 ? enabledSystems[enabledSystems.Count - 1] : null; } }

        void OnEnable() { enabledSystems.Add(this); }
        void OnDisable() { enabledSystems.Remove(this); }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }
}

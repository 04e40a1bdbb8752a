using UnityEngine;
using UnityEngine.Events;

namespace Example
{
    /// <summary>
    /// Stands for the EventTrigger a scene puts on a UI object: the host's pointer presses and
    /// releases run these listeners (MoveArrow's StartPush and StopPush).
    /// </summary>
    public class PointerRelay : MonoBehaviour
    {
        public UnityEvent onPointerDown = new UnityEvent();
        public UnityEvent onPointerUp = new UnityEvent();
    }
}

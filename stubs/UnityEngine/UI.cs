// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): the
// components hold what the scripts set; a UI raycast finds the active UI graphics whose screen rect
// (position plus or minus sizeDelta/2, in pixels) holds the point. A plain replacement, not Unity's code.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners_ = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners_.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners_.ToList())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class InputField : Behaviour
    {
        public string text = string.Empty;
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// Not clamped here, while Unity's Slider keeps its value between minValue and maxValue.
        /// </summary>
        public float value;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public int pointerId;
        public Camera pressEventCamera;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : MonoBehaviour
    {
        /// <summary>The first active, enabled EventSystem of the scene.</summary>
        public static EventSystem current
        {
            get
            {
                EventSystem found = FindObjectOfType<EventSystem>();
                return found != null && found.enabled ? found : null;
            }
        }

        /// <summary>The UI graphics under the point, the topmost (latest made) first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (GameObject go in Engine.SceneObjects().Reverse())
            {
                // Any active graphic with a RectTransform is hit here, whether or not it sits
                // under a Canvas with a raycaster as Unity requires.
                if (go.activeInHierarchy && go.transform is RectTransform rect && go.GetComponents<UI.Graphic>().Any(g => g.enabled && g.raycastTarget)
                    && RectTransformUtility.RectangleContainsScreenPoint(rect, eventData.position, null))
                {
                    raycastResults.Add(new RaycastResult { gameObject = go });
                }
            }
        }
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera is ignored and the rect is centred on position, while Unity maps the point
        /// through cam and honours the pivot.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 center = rect.position;
            Vector2 half = new Vector2(Mathf.Abs(rect.sizeDelta.x), Mathf.Abs(rect.sizeDelta.y)) * 0.5f;
            return screenPoint.x >= center.x - half.x && screenPoint.x <= center.x + half.x
                && screenPoint.y >= center.y - half.y && screenPoint.y <= center.y + half.y;
        }
    }
}

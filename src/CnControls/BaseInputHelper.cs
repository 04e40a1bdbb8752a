/*
 * Feeds raw touch and mouse input into a Dpad outside the normal UI event flow.
 * BaseInputHelper.Awake builds one reusable PointerEventData tied to the scene's EventSystem and
 * takes the camera of the parent Canvas. DpadInputHelper hands that camera to its Dpad. Each frame
 * it forwards the first touch that began or ended as a pointer-down or pointer-up, and otherwise
 * falls back to the left mouse button.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CnControls
{
    /// <summary>
    /// BaseInputHelper help for easy handle multitouch events on no UI objects.
    /// Emits events PointerDown and PointerUp like UI events.
    /// Stay game object to replace in Canvas nodes.
    /// </summary>
    public class BaseInputHelper : MonoBehaviour
    {
        protected PointerEventData  PointerEventDataCache;

        protected Camera            UiRootCamera;

        protected int               LastFingerId = -1;

        protected virtual void Awake()
        {
            PointerEventDataCache = new PointerEventData(FindObjectOfType<EventSystem>());
            // Needs a Canvas somewhere above this object.
            UiRootCamera = GetComponentInParent<Canvas>().worldCamera;
        }
    }

    public class DpadInputHelper : BaseInputHelper
    {
        private Dpad _linkedDpad;

        protected override void Awake()
        {
            base.Awake();
            _linkedDpad = GetComponent<Dpad>();
            _linkedDpad.CurrentEventCamera = UiRootCamera;
        }

        private void Update()
        {
            for (var i = 0; i < CnInputManager.TouchCount; i++)
            {
                var touch = CnInputManager.GetTouch(i);
                // The same cached event object is overwritten for every touch rather than a new
                // one being created.
                PointerEventDataCache.position = touch.position;
                PointerEventDataCache.pointerId = touch.fingerId;
                if (touch.phase == TouchPhase.Began)
                {
                    _linkedDpad.OnPointerDown(PointerEventDataCache);
                    // Returning after the first began or ended touch forwards at most one event
                    // per frame. The mouse is also skipped on that frame.
                    return;
                }
                if (touch.phase == TouchPhase.Ended)
                {
                    _linkedDpad.OnPointerUp(PointerEventDataCache);
                    return;
                }
            }
            PointerEventDataCache.position = Input.mousePosition;
            // The mouse always uses id 255, so its press and its release pass the same id to the
            // axes.
            PointerEventDataCache.pointerId = 255;
            {
                if (Input.GetMouseButtonDown(0))
                {
                    _linkedDpad.OnPointerDown(PointerEventDataCache);
                    return;
                }

                if (Input.GetMouseButtonUp(0))
                {
                    _linkedDpad.OnPointerUp(PointerEventDataCache);
                    return;
                }
            }
        }
    }
}

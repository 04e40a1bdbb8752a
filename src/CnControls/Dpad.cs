/*
 * VirtualAxis holds a named float value. On pointer down, Dpad presses every DpadAxis whose rect
 * contains the pointer, passing the position, camera and pointer id. On pointer up, it calls
 * TryRelease on every axis with the pointer id, leaving it to each axis to decide whether that id
 * releases it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace CnControls
{
    public class VirtualAxis
    {
        public VirtualAxis(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public float Value { get; set; }
    }

    public class Dpad : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public DpadAxis[]   DpadAxis;

        public Camera CurrentEventCamera { get; set; }

        private void Awake()
        {
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // The null-coalesce keeps the camera set by DpadInputHelper when the event carries
            // none.
            CurrentEventCamera = eventData.pressEventCamera ?? CurrentEventCamera;
            foreach (var axis in DpadAxis)
            {
                // Overlapping axis rects are all pressed by the same pointer.
                if (RectTransformUtility.RectangleContainsScreenPoint(axis.RectTransform, eventData.position, CurrentEventCamera))
                {
                    axis.Press(eventData.position, CurrentEventCamera, eventData.pointerId);
                }
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            foreach (var axis in DpadAxis)
            {
                axis.TryRelease(eventData.pointerId);  
            }
        }
    }
}

// Stand-in for CnControls' DpadAxis that Dpad calls: one arrow of the on-screen pad, holding the
// engine's axis AxisName at AxisMultiplier while a pointer presses it, as the keys' axes are held.
using UnityEngine;

namespace CnControls
{
    public class DpadAxis : MonoBehaviour
    {
        public string AxisName = "Horizontal";

        public float AxisMultiplier = 1f;

        private int _lastPointerId = -1;

        public RectTransform RectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        public void Press(Vector2 screenPoint, Camera eventCamera, int pointerId)
        {
            Input.SetAxis(AxisName, AxisMultiplier);
            _lastPointerId = pointerId;
        }

        /// <summary>Only the pointer that pressed this axis lets it go back to 0.</summary>
        public void TryRelease(int pointerId)
        {
            if (_lastPointerId == pointerId)
            {
                Input.SetAxis(AxisName, 0f);
                _lastPointerId = -1;
            }
        }
    }
}

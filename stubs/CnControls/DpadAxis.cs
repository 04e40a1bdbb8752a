// Stand-in for CnControls' DpadAxis that Dpad calls: one arrow of the on-screen pad, holding a
// VirtualAxis at AxisMultiplier while a pointer presses it.
using UnityEngine;

namespace CnControls
{
    public class DpadAxis : MonoBehaviour
    {
        public string AxisName = "Horizontal";

        public float AxisMultiplier = 1f;

        private VirtualAxis _virtualAxis;

        private int _lastPointerId = -1;

        public RectTransform RectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        public VirtualAxis Axis
        {
            get { return _virtualAxis; }
        }

        private void Awake()
        {
            _virtualAxis = new VirtualAxis(AxisName);
        }

        public void Press(Vector2 screenPoint, Camera eventCamera, int pointerId)
        {
            _virtualAxis.Value = AxisMultiplier;
            _lastPointerId = pointerId;
        }

        /// <summary>Only the pointer that pressed this axis lets it go back to 0.</summary>
        public void TryRelease(int pointerId)
        {
            if (_lastPointerId == pointerId)
            {
                _virtualAxis.Value = 0f;
                _lastPointerId = -1;
            }
        }
    }
}

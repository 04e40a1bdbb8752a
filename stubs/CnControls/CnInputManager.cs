// Stand-in for CnControls' CnInputManager that DpadInputHelper calls: the touches, handed on to
// UnityEngine.Input.
using UnityEngine;

namespace CnControls
{
    public class CnInputManager
    {
        public static int TouchCount
        {
            get { return Input.touchCount; }
        }

        public static Touch GetTouch(int index)
        {
            return Input.GetTouch(index);
        }
    }
}

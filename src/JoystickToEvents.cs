/*
 * Turns Horizontal/Vertical input into a speed from 0 to 1 and a signed direction from -1 to 1
 * relative to the character's facing. The stick is read relative to the camera's horizontal
 * heading.
 */
using UnityEngine;

public class JoystickToEvents : MonoBehaviour {

    /*
     * root          : character current position
     * camera        : camera
     * speed         : out
     * direction     : out
     */
    public static void Do(Transform root, Transform camera, ref float speed, ref float direction)
    {
        //char representation axes
        var c0 = root.forward;

        //camera representation axes
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");
        var joyV = new Vector3(horizontal, 0, vertical);
        var c1 = camera.forward;
        c1.y = 0;
        // Rotates the stick vector by the camera's yaw, so pushing up moves toward where the
        // camera looks.
        var q = Quaternion.FromToRotation(Vector3.forward,c1);
        var m = q * joyV;
        
        //Calculation
        var raw = new Vector2(horizontal, vertical);
        // A full diagonal has magnitude about 1.414 and is clamped to 1.
        speed = Mathf.Clamp (raw.magnitude, 0, 1);
        if (speed > 0.01f) //dead zone
        {
            var cross = Vector3.Cross( c0, m );
            // The angle is divided by 180 and signed by cross.y. A move 90 degrees to the right of
            // c0 gives +0.5, one to the left gives -0.5, and one straight behind gives 1.
            direction = Vector3.Angle( c0, m ) / 180.0f * (cross.y < 0 ? -1 : 1);
        }
        else
        {
            direction = 0;
        }

    }
}

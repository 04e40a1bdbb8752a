/*
 * Each frame, while an Animator and a main camera exist, reads camera-relative input through
 * JoystickToEvents. It passes Locomotion a speed scaled by 6 and a direction scaled to degrees;
 * for example, 0.5 becomes 90.
 */
using UnityEngine;


[RequireComponent( typeof( Animator ) )]
public class LocomotionPlayer : MonoBehaviour 
{
    protected Animator animator;
    private float speed;
    private float direction;
    private Locomotion locomotion;

    void Start()
    {
        animator = GetComponent< Animator >();
        locomotion = new Locomotion (animator);
    }

    void Update()
    {
        // If there is no main camera, the frame is skipped and no locomotion update is sent.
        if (animator && Camera.main) 
        {
            JoystickToEvents.Do (transform, Camera.main.transform, ref speed, ref direction);

            locomotion.Do(speed * 6, direction * 180.0f);

        }
    }

}

// Stand-in for Mecanim's sample Locomotion class that LocomotionPlayer calls: it sets the
// Animator's "Speed" and "Direction" parameters.
using UnityEngine;

public class Locomotion
{
    private Animator animator_;

    public Locomotion(Animator animator)
    {
        animator_ = animator;
    }

    public void Do(float speed, float direction)
    {
        animator_.SetFloat("Speed", speed);
        animator_.SetFloat("Direction", direction);
    }
}

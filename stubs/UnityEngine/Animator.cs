// Stand-in for Unity's Animator: float parameters and speed; a trigger becomes the current state on
// the next frame and lasts 1 s of game time, then "Idle" returns. A plain replacement, not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name_;

        /// <summary>"X" and "Base Layer.X" both name state X.</summary>
        public bool IsName(string name)
        {
            return name == name_ || name == "Base Layer." + name_;
        }
    }

    public class Animator : Behaviour
    {
        public const float StateSeconds = 1f;

        public float speed = 1f;
        private Dictionary<string, float> floats_ = new Dictionary<string, float>();
        private string state_ = "Idle";
        private double stateStart_;
        private string pendingTrigger_;

        public void SetFloat(string name, float value)
        {
            floats_[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats_.TryGetValue(name, out float value) ? value : 0f;
        }

        public void SetTrigger(string name)
        {
            pendingTrigger_ = name;
        }

        public void ResetTrigger(string name)
        {
            if (pendingTrigger_ == name)
            {
                pendingTrigger_ = null;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { name_ = state_ };
        }

        internal static void StepAll()
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                Animator animator = go.GetComponent<Animator>();
                if (animator == null || !go.activeInHierarchy)
                {
                    continue;
                }
                if (animator.pendingTrigger_ != null)
                {
                    // The trigger's own name becomes the current state here, whereas in Unity a
                    // trigger only fires a transition the controller defines, and the state
                    // reached is that transition's target.
                    animator.state_ = animator.pendingTrigger_;
                    animator.stateStart_ = Time.time_;
                    animator.pendingTrigger_ = null;
                }
                else if (animator.state_ != "Idle" && Time.time_ - animator.stateStart_ >= StateSeconds - 1e-6)
                {
                    animator.state_ = "Idle";
                }
            }
        }
    }
}

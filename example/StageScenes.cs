using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        private static void StageSelect()
        {
        }

        private static void Play()
        {
        }
    }
}

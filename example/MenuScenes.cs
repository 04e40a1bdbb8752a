using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        private static void Option()
        {
        }

        private static void Ads()
        {
        }

        private static void Load()
        {
        }
    }
}

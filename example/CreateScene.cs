using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        private static void Create()
        {
        }
    }
}

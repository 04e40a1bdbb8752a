using UnityEngine;

namespace Example
{
    /// <summary>
    /// The scenes under the names the code loads; each builds what its scripts look up by name or
    /// path, with the fields the inspector would set. The first scene holds GameController.
    /// </summary>
    public static partial class Scenes
    {
        public const string First = "Main";

        public static void RegisterAll()
        {
            Prefabs.Make();
            Engine.RegisterScene(First, GameControllerScene);
            Engine.RegisterScene("Title", Title);
            Engine.RegisterScene("StageSelect", StageSelect);
            Engine.RegisterScene("Play", Play);
            Engine.RegisterScene("Create", Create);
            Engine.RegisterScene("Option", Option);
            Engine.RegisterScene("Ads", Ads);
            // NetButton's comment calls the network screen the load scene.
            Engine.RegisterScene("Load", Load);
        }

        /// <summary>GameController with six placeholder skyboxes and dimension_ "2d".</summary>
        private static void GameControllerScene()
        {
            GameObject go = Build.Object("GameController");
            Build.Add<GameController>(go,
                "skyboxes_", Build.Materials("bluesky", "darkbluesky", "lightsky", "rocksky", "clearbluesky", "dusksky"),
                "dimension_", "2d");
        }

        /// <summary>The turning camera, the scene buttons and a model the joystick axes drive.</summary>
        private static void Title()
        {
            GameObject camera = Build.Camera("Main Camera", new Vector3(0, 1, -10));
            Build.Add<TitleCamera>(camera);
            GameObject model = Build.Object("Model", Vector3.zero);
            Build.Add<LocomotionPlayer>(model);
            Transform canvas = Build.Canvas().transform;
            Build.SceneButton("StageSelect", canvas, new Vector2(0, 100), "StageSelect");
            Build.SceneButton("Create", canvas, new Vector2(0, 50), "Create");
            Build.SceneButton("Option", canvas, new Vector2(0, 0), "Option");
            Build.SceneButton("Play", canvas, new Vector2(0, -50), "Play");
            Build.SceneButton("Network", canvas, new Vector2(0, -100), "Load");
        }
    }
}

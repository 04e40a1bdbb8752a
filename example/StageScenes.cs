/*
 * Builds the StageSelect and Play scenes. StageScene builds the parts both scenes share: on-screen
 * controls wired to their scripts, HP bars, a hidden "Spin here" hint, a Title button and two
 * see-through fade panels. It adds StageController last, so its fields can point at objects made
 * above it. StageSelect uses only that shared part. Play also names a stage file, adds the camera
 * pivot and puts a Start button on a panel.
 */
using CnControls;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// MoveArrow's usages with their local pixel positions: the arrow pad at the bottom left, the
        /// camera keys at the bottom right.
        /// </summary>
        private static readonly (string usage, Vector2 position)[] Arrows =
        {
            ("up", new Vector2(-480, -150)), ("down", new Vector2(-480, -290)), ("right", new Vector2(-410, -220)), ("left", new Vector2(-550, -220)),
            ("up_right", new Vector2(-410, -150)), ("down_right", new Vector2(-410, -290)), ("down_left", new Vector2(-550, -290)), ("up_left", new Vector2(-550, -150)),
            ("o", new Vector2(300, -290)), ("p", new Vector2(380, -290)), ("oShift", new Vector2(300, -210)), ("pShift", new Vector2(380, -210))
        };

        /// <summary>The Dpad's axes: name, multiplier, local pixel position inside the pad.</summary>
        private static readonly (string name, string axis, float multiplier, Vector2 position)[] DpadAxes =
        {
            ("Up", "Vertical", 1f, new Vector2(0, 60)), ("Down", "Vertical", -1f, new Vector2(0, -60)),
            ("Right", "Horizontal", 1f, new Vector2(60, 0)), ("Left", "Horizontal", -1f, new Vector2(-60, 0))
        };

        private static void StageSelect()
        {
            // The returned StageController and canvas go unused here, so no fileName_ is set on
            // this scene's StageController.
            StageScene();
        }

        /// <summary>
        /// The stage scene, the camera pivot and a panel whose Button loads StageController's own stage
        /// file.
        /// </summary>
        private static void Play()
        {
            (GameObject stageController, Transform canvas) = StageScene();
            // The file name goes on the StageController that StageScene has already added, so the
            // shared builder stays the same for both scenes.
            Build.Set(stageController.GetComponent<StageController>(), "fileName_", "First 2D Stage.athc");
            Build.Add<CameraController>(Build.Object("CameraOrigin"), "isCameraOrigin_", true);
            GameObject panel = Build.Ui("Panel", canvas, Vector2.zero, new Vector2(400, 200), typeof(Image));
            // The Start button sits inside the panel, and its stageController_ is the same object
            // StageScene returned.
            Pushed<global::Button>("Start", panel.transform, Vector2.zero, b => b.CallStageController, "stageController_", stageController);
        }

        /// <summary>
        /// What StageSelect and Play share: StageController, the Canvas with the fade panels, the HP
        /// bars, the controls (inactive until a stage is loaded), the Title button and the EventSystem (made with the Canvas).
        /// </summary>
        private static (GameObject, Transform) StageScene()
        {
            Transform canvas = Build.Canvas().transform;
            // Controls has zero size and only groups the pads and buttons, so the single
            // SetActive(false) below hides all of them at once.
            GameObject controls = Build.Ui("Controls", canvas, Vector2.zero, Vector2.zero);
            foreach ((string usage, Vector2 position) in Arrows)
            {
                // The arrows lie on a 70-pixel grid around (-480, -220): "up" is at (-480, -150),
                // "up_right" at (-410, -150) and "left" at (-550, -220).
                GameObject arrow = Build.Ui(usage, controls.transform, position, new Vector2(60, 60), typeof(Image));
                MoveArrow moveArrow = Build.Add<MoveArrow>(arrow, "usage_", usage);
                // PointerRelay calls StartPush on pointer down and StopPush on pointer up, so an
                // arrow pushes only while it is held.
                PointerRelay relay = arrow.AddComponent<PointerRelay>();
                relay.onPointerDown.AddListener(moveArrow.StartPush);
                relay.onPointerUp.AddListener(moveArrow.StopPush);
            }
            // Jump (isJump_ true) sits at y -290 and Spin at y -210, both at x 540, to the right
            // of the o and p keys at x 300 and 380.
            foreach ((string name, bool isJump, float y) in new[] { ("Jump", true, -290f), ("Spin", false, -210f) })
            {
                Build.ScriptButton<JumpSpinButton>(name, controls.transform, new Vector2(540, y), new Vector2(100, 60), b => b.Click, "isJump_", isJump);
            }
            // The pad is centred at x -480, the same x as the arrow pad, and 180 pixels square, so
            // axes placed at ±60 stay inside it.
            GameObject dpad = Build.Ui("Dpad", controls.transform, new Vector2(-480, 100), new Vector2(180, 180), typeof(Dpad), typeof(DpadInputHelper));
            // ConvertAll keeps the order of DpadAxes, so Dpad's array reads Up, Down, Right, Left;
            // Down, for example, holds Vertical at -1.
            dpad.GetComponent<Dpad>().DpadAxis = System.Array.ConvertAll(DpadAxes, a =>
                Build.Add<DpadAxis>(Build.Ui(a.name, dpad.transform, a.position, new Vector2(60, 60)), "AxisName", a.axis, "AxisMultiplier", a.multiplier));
            // The controls are hidden only after all their children exist, and the same object is
            // handed to StageController as uisInStageSelect_.
            controls.SetActive(false);

            // The back bar is one pixel wider than HPBar on the same centre. HPBar is made after
            // it, so HPBar draws on top and leaves half a pixel of the back bar showing on each
            // side.
            Build.Ui("HPBackBar", canvas, new Vector2(-520, 320), new Vector2(61, 20));
            Build.Ui("HPBar", canvas, new Vector2(-520, 320), new Vector2(60, 20));
            GameObject spinHere = Build.Ui("SpinHere", canvas, new Vector2(0, 200), new Vector2(300, 40), typeof(Text));
            spinHere.GetComponent<Text>().text = "Spin here";
            // With raycastTarget off, the hint does not catch pointer events meant for the
            // controls.
            spinHere.GetComponent<Text>().raycastTarget = false;
            spinHere.SetActive(false);
            Build.SceneButton("Title", canvas, new Vector2(540, 320), "Title");
            // Both panels start at alpha 0, cover 1280 by 720 and are made after the other canvas
            // children, so they draw over them. Door finds the dark one as Canvas/darkPanel, so
            // its name must stay.
            foreach ((string name, Color color) in new[] { ("darkPanel", new Color(0, 0, 0, 0)), ("lightPanel", new Color(1, 1, 1, 0)) })
            {
                Image panel = Build.Ui(name, canvas, Vector2.zero, new Vector2(1280, 720), typeof(Image)).GetComponent<Image>();
                panel.color = color;
                // Without this, the full-screen panels would take every click away from the
                // buttons under them.
                panel.raycastTarget = false;
            }

            // The cameras array is in the order 2D, then 3D.
            GameObject stageController = Build.Object("StageController");
            Build.Add<StageController>(stageController,
                "prefabs_", Prefabs.Parts,
                "cameras_", new[] { Prefabs.Camera2D, Prefabs.Camera3D },
                "uisInStageSelect_", new[] { controls },
                "canvas_", canvas.gameObject,
                "spinHere_", spinHere);
            return (stageController, canvas);
        }
    }
}

using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The editor's right panels after the blocks' one: "name_ materialName_" of each ButtonCube.</summary>
        private static readonly string[][] CreatePanels =
        {
            new[] { "player null", "door goal", "key goal", "heart normal", "heart max", "spin_sword null", "orcle null", "oiseau null",
                "wizad null", "big_orcle null", "crag null", "crag_dummy null", "dasher null", "guardian null" },
            new[] { "lift null", "liftDestination null", "cloud null", "sandstorm null", "torch null", "ball null", "sky bluesky",
                "sky darkbluesky", "sky lightsky", "sky rocksky", "sky clearbluesky", "sky dusksky" }
        };

        /// <summary>
        /// The stage editor: CreateManager with its grid cell, cameras, windows and panels; a ButtonCube
        /// for each part, the delete and rotate modes, the menu with save, load, Title and test play.
        /// </summary>
        private static void Create()
        {
            bool is3d = GameObject.Find("GameController").GetComponent<GameController>().dimension_ == "3d";
            GameObject frame = Engine.MakePrefab(Build.Object("ViewFrame", null, typeof(MeshRenderer), typeof(BoxCollider)));
            frame.tag = "ViewFrame";
            // A flat cell facing the camera: the stand-in's boxes ignore the 3D frames' Euler(90, 0, 0).
            frame.GetComponent<BoxCollider>().size = is3d ? new Vector3(1, 0.1f, 1) : new Vector3(1, 1, 0.1f);
            Material[] frameMaterials = Build.Materials("frame", "frame_selected");
            frame.GetComponent<MeshRenderer>().material = frameMaterials[0];
            Build.Add<ViewFrame>(frame, "normalMaterial_", frameMaterials[0], "selectedMaterial_", frameMaterials[1]);
            GameObject camera3d = Engine.MakePrefab(Build.Camera("3dCreate Camera", new Vector3(0, 10, -8)));
            camera3d.transform.rotation = Quaternion.Euler(90, 0, 0);

            GameObject manager = Build.Object("CreateManager");
            Transform canvas = Build.Canvas().transform;
            GameObject[] panels = new GameObject[CreatePanels.Length + 1];
            for (int p = 0; p < panels.Length; p++)
            {
                panels[p] = Build.Ui("Panel" + p, canvas, new Vector2(520, p == 0 ? 0 : -8600), new Vector2(240, 720), typeof(Image));
                string[] parts = p > 0 ? CreatePanels[p - 1] : new[] { "cube", "slope" }.SelectMany(k => Prefabs.BlockMaterials.Select(m => k + " " + m)).ToArray();
                for (int i = 0; i < parts.Length; i++)
                {
                    string[] part = parts[i].Split(' ');
                    string name = part[1] == "null" || part[1] == "goal" ? part[0] : part[0] + " " + part[1];
                    Script<ButtonCube>(name, panels[p].transform, new Vector2(i % 2 * 120 - 60, 300 - i / 2 * 50), b => b.Click,
                        "createManager_", manager, "name_", part[0], "materialName_", part[1]);
                }
            }

            ButtonDelete delete = Script<ButtonDelete>("Delete", canvas, new Vector2(-430, 320), b => b.Click, "createManager_", manager, "usage_", "delete");
            ButtonDelete rotate = Script<ButtonDelete>("Rotate", canvas, new Vector2(-300, 320), b => b.Click, "createManager_", manager, "usage_", "rotate", "otherThisButton_", delete.gameObject);
            Build.Set(delete, "otherThisButton_", rotate.gameObject);
            Script<ObjectKindButton>("Kind", canvas, new Vector2(280, 320), b => b.Click, "createManager_", manager);
            Script<ButtonMenu>("Menu", canvas, new Vector2(-560, 320), b => b.Click, "createManager_", manager, "isInMenuBar_", false);
            GameObject[] sizeToggles = new GameObject[3];
            GameObject[] sizeInputs = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                sizeToggles[i] = Build.Ui("SizeToggle" + i, canvas, new Vector2(-150 + 100 * i, 320), new Vector2(90, 40), typeof(Image));
                sizeInputs[i] = Build.Ui("Size" + "XYZ"[i], canvas, new Vector2(-150 + 100 * i, 320), new Vector2(90, 40), typeof(Image), typeof(InputField));
                sizeInputs[i].SetActive(false);
            }
            GameObject[] upDown = { Script<CameraUpDown>("Down", canvas, new Vector2(-560, -280), b => b.Click, "isUp_", false).gameObject,
                Script<CameraUpDown>("Up", canvas, new Vector2(-560, -200), b => b.Click, "isUp_", true).gameObject };
            GameObject[] arrows = { Build.Ui("ArrowLeft", canvas, new Vector2(-440, -280), new Vector2(100, 40), typeof(Image)),
                Build.Ui("ArrowRight", canvas, new Vector2(-320, -280), new Vector2(100, 40), typeof(Image)) };
            GameObject[] zooms = { Build.Ui("ZoomIn", canvas, new Vector2(-440, -200), new Vector2(100, 40), typeof(Image)),
                Build.Ui("ZoomOut", canvas, new Vector2(-320, -200), new Vector2(100, 40), typeof(Image)) };

            Save save = Window<Save>("PanelSave", canvas, "SaveSave", s => s.ClickSave, manager);
            Load load = Window<Load>("PanelLoad", canvas, "LoadLoad", l => l.ClickLoadButton, manager);
            GameObject menu = Build.Ui("PanelMenu", canvas, new Vector2(0, -5600), new Vector2(400, 360), typeof(Image));
            Build.Button("Save", menu.transform, new Vector2(0, 120), save.OpenWindow);
            Build.Button("Load", menu.transform, new Vector2(0, 60), load.OpenWindow);
            Build.SceneButton("Play", menu.transform, new Vector2(0, 0), "Play", save.gameObject);
            Build.SceneButton("Title", menu.transform, new Vector2(0, -60), "Title");
            Script<ButtonMenu>("Close", menu.transform, new Vector2(0, -120), b => b.Click, "createManager_", manager, "isInMenuBar_", true);

            Build.Add<CreateManager>(manager,
                "frame_", frame, "saveState_", save.transform.parent.gameObject, "loadState_", load.transform.parent.gameObject, "menuState_", menu,
                "cameras_", new[] { Prefabs.Camera2D, camera3d }, "buttonDownUp_", upDown, "cameraArrows_", arrows, "zooms_", zooms,
                "rightPanels_", panels, "prefabs_", Prefabs.Parts, "frameLeader_", Build.Object("FrameLeader"),
                "sizeToggles_", sizeToggles, "sizeInputs_", sizeInputs);
        }

        private static T Script<T>(string name, Transform parent, Vector2 position, Func<T, UnityAction> click, params object[] fields) where T : Component
        {
            return Build.ScriptButton(name, parent, position, new Vector2(110, 40), click, fields);
        }

        /// <summary>
        /// A hidden save or load window: a name field that InputFileName cleans and a button holding
        /// the script that reads it.
        /// </summary>
        private static T Window<T>(string name, Transform canvas, string buttonName, Func<T, UnityAction> click, GameObject manager) where T : Component
        {
            GameObject window = Build.Ui(name, canvas, new Vector2(0, -5600), new Vector2(500, 200), typeof(Image));
            GameObject nameField = Build.Ui("Name", window.transform, new Vector2(0, 40), new Vector2(300, 40), typeof(Image), typeof(InputField), typeof(InputFileName));
            return Build.ScriptButton(buttonName, window.transform, new Vector2(0, -40), new Vector2(160, 40), click, "createManager_", manager, "inputField_", nameField);
        }
    }
}

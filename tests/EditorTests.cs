/*
 * Exercises the stage editor opened from the title: placing parts by clicking a grid cell and then
 * a part button, the delete and rotate modes, the panels and the camera, saving a stage under a
 * typed name and loading it again, test play and the return, and the rules that lock parts. Editor
 * builds the host and opens the editor in 2D or 3D, and Cell turns grid coordinates into click
 * commands. Manager and Objects read the CreateManager's json_ object list, the same list written
 * to stage files.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.BootAndTitleTests;

namespace Tests
{
    /// <summary>Jobs 8 to 10: the stage editor, its save and load, test play; and the rules they rest on.</summary>
    public class EditorTests
    {
        /// <summary>
        /// Clears Grass Fort, Orcles, Guardian at Dusk and Big Big Big Desert and sets Ads Count to
        /// 10, which by the rules of the lock test opens every listed part except guardian.
        /// </summary>
        private static readonly string Unlocked = Save(("Ads Number", "5"), ("Ads Count", "10"), ("Grass Fort", "1"), ("Orcles", "1"),
            ("Guardian at Dusk", "1"), ("Big Big Big Desert", "1"));

        /// <summary>The editor reached from Title, in 2D or 3D.</summary>
        private static GameHost Editor(string save = null, string dimension = "2d")
        {
            // Without a given save, only Ads Number is set, the one key a load cannot do without.
            GameHost game = new GameHost(save ?? Save(("Ads Number", "5")));
            game.Run("frames 5");
            // Set after the title has booted and before Create is pressed, so the editor opens in
            // this dimension.
            game.Game.dimension_ = dimension;
            game.Run("press Canvas/Create", "frames 2");
            return game;
        }

        /// <summary>
        /// A click on the grid cell at (x, y) of the 2D editor, or (x, 0, z) of the 3D one, as the
        /// cameras first stand (62.5 pixels a cell); a little above its centre, so that parts standing
        /// on the cell are hit too.
        /// </summary>
        private static string Cell(int x, int y, bool is3d = false)
        {
            // The arithmetic is integer, with the product taken before the halving. Cell(2, 1)
            // clicks 640 + 250 / 2 = 765 and 365 + 0 = 365. Cell(-1, 3) clicks 640 - 125 / 2 = 578
            // and 365 + 125 = 490. In 3D the row offset is -8, so Cell(0, -8, true) clicks 640,
            // 365.
            return "click " + (640 + x * 125 / 2) + " " + (365 + (y - (is3d ? -8 : 1)) * 125 / 2);
        }

        private static CreateManager Manager
        {
            // Looked up by name on each use, so after the editor scene reloads this gives the new
            // manager.
            get { return GameObject.Find("CreateManager").GetComponent<CreateManager>(); }
        }

        private static List<Dictionary<string, object>> Objects
        {
            // Builds a fresh list on each read, holding the manager's entries in order; an entry
            // that is not a string-keyed dictionary makes the cast throw.
            get { return ((List<object>)Manager.json_["objects"]).Cast<Dictionary<string, object>>().ToList(); }
        }

        [Fact]
        public void EditorPlacesDeletesRotatesChangesSkyAndMovesItsCamera()
        {
            using GameHost game = Editor(Unlocked);
            // Each cell click selects that cell and the next part button places the part there;
            // the sky button changes the skybox and the json sky without placing anything.
            game.Run(Cell(0, 1), "press Canvas/Panel0/cube red", Cell(2, 1), "press Canvas/Panel1/wizad", Cell(-2, 3), "press Canvas/Panel2/sky dusksky");
            Assert.Equal(new Vector3(0, 1, 0), GameObject.Find("cube(Clone)").transform.position);
            Assert.Equal("red", GameObject.Find("cube(Clone)").GetComponent<Renderer>().material.name);
            Assert.Equal(new Vector3(2, 1, 0), GameObject.Find("wizad(Clone)").transform.position);
            // beforeObj_ is the selection frame, left at the last clicked cell.
            Assert.Equal("frame_selected", Manager.beforeObj_.GetComponent<Renderer>().material.name);
            Assert.Equal(new Vector3(-2, 3, 0), Manager.beforeObj_.transform.position);
            Assert.Equal("dusksky", RenderSettings.skybox.name);
            Assert.Equal("dusksky", Manager.json_["sky"]);

            // A click on a part's button places at the selected cell, never under the button.
            game.Run("click 1100 660");
            Assert.Equal(new Vector3(-2, 3, 0), Manager.beforeObj_.transform.position);
            // The last cube in scene order is the one just made.
            Assert.Equal(new Vector3(-2, 3, 0), Engine.SceneObjects().Last(g => g.name == "cube(Clone)").transform.position);

            game.Run(Cell(-1, 1), "press Canvas/Panel2/lift", Cell(-1, 4), "press Canvas/Panel2/liftDestination");
            // One lift and one destination leave two transparent destination markers.
            Assert.Equal(2, Engine.SceneObjects().Count(g => g.name == "liftDestinationTransparency(Clone)"));
            // Delete removes the red cube at (0, 1), and Rotate turns the wizad at (2, 1) by 45
            // degrees; the destination lives inside the lift's entry, so three entries remain.
            game.Run("press Canvas/Delete", Cell(0, 1), "press Canvas/Rotate", Cell(2, 1));
            Assert.Equal(new[] { "wizad", "cube", "lift" }, Objects.Select(o => (string)o["name"]));
            Assert.Equal(45f, GameObject.Find("wizad(Clone)").transform.eulerAngles.y, 3);
            Assert.False(Manager.isDeleteMode_);

            game.Run("press Canvas/Kind", "frames 1");
            // Kind moves Panel1 to y 0 while Panel0 and Panel2 sit at -8600, out of view.
            Assert.Equal(new[] { -8600f, 0f, -8600f }, new[] { 0, 1, 2 }.Select(p => GameObject.Find("Canvas/Panel" + p).transform.localPosition.y));
            game.Run("press Canvas/Menu", "frames 1");
            // Menu brings PanelMenu to the centre; Close sends it back to -5600, and the Up button
            // goes with it.
            Assert.Equal(Vector3.zero, GameObject.Find("Canvas/PanelMenu").transform.localPosition);
            game.Run("press Canvas/PanelMenu/Close", "frames 1");
            Assert.Equal(-5600f, GameObject.Find("Canvas/PanelMenu").transform.localPosition.y);
            Assert.Equal(-5600f, GameObject.Find("Canvas/Up").transform.localPosition.y);

            // The drag sums each frame's distance from where it began, a thousandth of a tenth of a pixel.
            game.Run("drag 300 300 900 300");
            // A rightward drag moves the camera toward negative x.
            Assert.Equal(-0.18f, Camera.main.transform.position.x, 3);
            game.Run("type Canvas/PanelSave/Name my/stage.one", "frames 1");
            // The typed name loses its slash and dots.
            Assert.Equal("mystageone", GameObject.Find("Canvas/PanelSave/Name").GetComponent<InputField>().text);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ThreeDEditorPlacesOnTheGroundWithTheSizeFieldsAndMovesItsCameraUpAndDown()
        {
            using GameHost game = Editor(Save(("Ads Number", "5"), ("Use Manual Mode in Create", "1")), "3d");
            Assert.Null(GameObject.Find("Canvas/SizeToggle0"));
            // SizeZ is not a number, so that axis stays at 1; the cube at cell (2, -6) sits on the
            // ground at y 0 with scale (2, 3, 1).
            game.Run("type Canvas/SizeX 2", "type Canvas/SizeY 3", "type Canvas/SizeZ x", Cell(2, -6, true), "press Canvas/Panel0/cube grass");
            Transform cube = GameObject.Find("cube(Clone)").transform;
            Assert.Equal(new Vector3(2, 0, -6), cube.position);
            Assert.Equal(new Vector3(2, 3, 1), cube.localScale);
            Assert.Equal("3d", Manager.json_["dimension"]);
            // The grid rides on the camera: up and down change the height parts are placed at.
            game.Run("press Canvas/Up", "press Canvas/Up", "press Canvas/Down", Cell(0, -8, true), "press Canvas/Panel1/player");
            // Up, Up, Down comes to one step up, leaving the camera at height 11, and the player
            // placed at (0, -8) stands at y 1.
            Assert.Equal(11f, Camera.main.transform.position.y, 3);
            Assert.Equal(new Vector3(0, 1, -8), GameObject.Find("Player").transform.position);
        }

        [Fact]
        public void StageIsSavedUnderTheTypedNameAndLoadingItRebuildsTheParts()
        {
            using GameHost game = Editor(Unlocked);
            // The final Rotate press and click turn the player at (1, 2) by 45 degrees.
            game.Run(Cell(0, 1), "press Canvas/Panel0/slope dry", Cell(1, 2), "press Canvas/Panel1/player", Cell(2, 1), "press Canvas/Panel1/heart max",
                Cell(-1, 1), "press Canvas/Panel2/lift", Cell(-1, 3), "press Canvas/Panel2/liftDestination", "press Canvas/Rotate", Cell(1, 2));
            // Save opens PanelSave, and the manager stays in its save state until SaveSave is
            // pressed.
            game.Run("press Canvas/Menu", "frames 1", "press Canvas/PanelMenu/Save", "frames 1");
            Assert.Equal("save", Manager.state_);
            Assert.Equal(Vector3.zero, GameObject.Find("Canvas/PanelSave").transform.localPosition);
            game.Run("type Canvas/PanelSave/Name my.stage", "frames 1", "press Canvas/PanelSave/SaveSave", "frames 1");
            Assert.Equal("create", Manager.state_);

            // The dot in my.stage is dropped and the 2D extension added; the file is read as plain
            // JSON, with no decryption.
            var saved = (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(game.Data, "mystage.athc2d")));
            Assert.Equal("2d", saved["dimension"]);
            string Entry(object o)
            {
                var e = (Dictionary<string, object>)o;
                // One word per field, with position and scale each joined by commas.
                return string.Join(" ", e["name"], e["material"], string.Join(",", ((IEnumerable)e["position"]).Cast<object>()), string.Join(",", ((IEnumerable)e["scale"]).Cast<object>()), e["rotation"]);
            }
            // The lift's material holds its own position followed by its destination: -1,1,0 then
            // -1,3,0.
            string[] expected = { "slope dry 0,1,0 1,1,1 0", "player null 1,2,0 1,1,1 45", "heart max 2,1,0 1,1,1 0", "lift -1,1,0,-1,3,0 -1,1,0 1,1,1 0" };
            Assert.Equal(expected, ((List<object>)saved["objects"]).Select(Entry));

            // The editor is left through the title and entered again, so the parts checked below
            // come from the file, not from the scene left behind.
            Assert.Contains("scene: Title", game.Run("press Canvas/Menu", "frames 1", "press Canvas/PanelMenu/Title", "frames 1"));
            game.Run("press Canvas/Create", "frames 2", "press Canvas/Menu", "frames 1", "press Canvas/PanelMenu/Load", "frames 1");
            Assert.Equal(Vector3.zero, GameObject.Find("Canvas/PanelLoad").transform.localPosition);
            // The name is typed without its extension.
            game.Run("type Canvas/PanelLoad/Name mystage", "press Canvas/PanelLoad/LoadLoad", "frames 2");
            Assert.Equal("create", Manager.state_);
            Assert.Equal(expected, Objects.Select(Entry));
            Assert.Equal(new Vector3(0, 1, 0), GameObject.Find("slope(Clone)").transform.position);
            Assert.Equal("dry", GameObject.Find("slope(Clone)").GetComponent<Renderer>().material.name);
            Assert.Equal(45f, GameObject.Find("Player").transform.eulerAngles.y, 3);
            Assert.Equal("max", GameObject.Find("heart(Clone)").GetComponent<Heart>().nature_);
            // Loading rebuilds the lift's destination markers too.
            Assert.Equal(2, Engine.SceneObjects().Count(g => g.name == "liftDestinationTransparency(Clone)"));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TestPlaySavesTempPlaysItAndEscapeOrTheGoalDoorBringsTheEditorBackWithIt()
        {
            using GameHost game = Editor();
            // Places the cube at (0, 1), then the door and the player at the still-selected cell
            // (0, 2).
            game.Run(Cell(0, 1), "press Canvas/Panel0/cube grass", Cell(0, 2), "press Canvas/Panel1/door", "press Canvas/Panel1/player");
            // There are two ways back, the Escape key or holding Vertical up; the axis is reset to
            // 0 after each round.
            foreach (string end in new[] { "key Escape", "axis Vertical 1" })
            {
                Assert.Contains("scene: Play", game.Run("press Canvas/Menu", "frames 1", "press Canvas/PanelMenu/Play", "frames 10"));
                // Play first writes the stage to .temp.athc2d in the data folder.
                Assert.Contains("\"door\"", File.ReadAllText(Path.Combine(game.Data, ".temp.athc2d")));
                // In test play the door leads to the stage named goal.
                Assert.Equal("goal", Object.FindObjectOfType<Door>().stageName_);
                Assert.NotNull(GameObject.Find("Player"));
                Assert.Contains("scene: Create", game.Run(end, "frames 30", "axis Vertical 0", "frames 1"));
                // Back in the editor the same parts are rebuilt, so the second round plays the
                // reloaded stage.
                Assert.Equal(new[] { "cube", "door", "player" }, Objects.Select(o => (string)o["name"]));
                Assert.Equal(new Vector3(0, 2, 0), GameObject.Find("door(Clone)").transform.position);
            }
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void LockedPartsLoseTheirButtonsUntilTheirStageIsClearedOrTheirAdCountReached()
        {
            (string part, object unlock)[] rules =
            {
                ("cube rocks", "Grass Fort"), ("cube dry", "Grass Fort"), ("slope rocks", "Grass Fort"), ("slope dry", "Grass Fort"), ("wizad", "Grass Fort"),
                ("crag", "Grass Fort"), ("crag_dummy", "Grass Fort"), ("sky darkbluesky", "Grass Fort"), ("sky rocksky", "Grass Fort"), ("key goal", "Grass Fort"),
                ("heart normal", "Grass Fort"), ("spin_sword", "Grass Fort"), ("cube rocks_carpet", "Orcles"), ("sky lightsky", "Orcles"),
                ("cube cloud", "Guardian at Dusk"), ("slope cloud", "Guardian at Dusk"), ("big_orcle", "Guardian at Dusk"), ("sky clearbluesky", "Guardian at Dusk"),
                ("sky dusksky", "Guardian at Dusk"), ("dasher", "Guardian at Dusk"), ("cloud", "Guardian at Dusk"), ("sandstorm", "Big Big Big Desert"),
                ("torch", 1), ("ball", 3), ("cube blue_squares", 6), ("slope blue_squares", 7), ("cube orcle", 10),
                ("cube grass", null), ("slope rocks_carpet", null), ("slope orcle", null), ("player", null), ("lift", null), ("sky bluesky", null), ("guardian", false)
            };
            using GameHost game = Editor();
            // With only Ads Number saved, locked parts have no button while open ones do.
            Assert.Null(GameObject.Find("Canvas/Panel0/cube rocks"));
            Assert.Null(GameObject.Find("Canvas/Panel2/torch"));
            Assert.NotNull(GameObject.Find("Canvas/Panel0/cube grass"));
            // The game's private save dictionary, changed in place so each round can set clears
            // without writing a file.
            var save = GameHost.Field<Dictionary<string, object>>(game.Game, "saveJson_");
            // Each round clears exactly one stage or sets one ads count.
            foreach (object unlock in new object[] { "Grass Fort", "Orcles", "Guardian at Dusk", "Big Big Big Desert", 1, 3, 6, 7, 10 })
            {
                foreach (string key in new[] { "Grass Fort", "Orcles", "Guardian at Dusk", "Big Big Big Desert" })
                {
                    save[key] = unlock as string == key ? "1" : "0";
                }
                // as int? is null for a stage name, so stage rounds count 0 ads; round 6 opens
                // torch, ball and cube blue_squares but not slope blue_squares.
                game.Game.adsCount_ = unlock as int? ?? 0;
                foreach ((string part, object rule) in rules)
                {
                    // The appended null gives one-word parts a second word, while two-word parts
                    // keep their own: wizad gives wizad, null and cube rocks gives cube, rocks.
                    string[] words = (part + " null").Split(' ');
                    // A stage rule holds only in the round of that exact stage, and false matches
                    // no branch, so guardian is expected locked in every round.
                    bool expected = rule == null || (rule is string key && key == unlock as string) || (rule is int count && count <= game.Game.adsCount_);
                    Assert.True(expected == game.Game.CanCreateThisObject(words[0], words[1]), part + " with " + unlock);
                }
            }
            // The last round still stands (ads count 10, no stage cleared), and buttons are built
            // when the editor opens, so it is reopened: cube orcle, needing 10, gets a button, and
            // cube rocks, needing Grass Fort, does not.
            game.Run("press Canvas/Menu", "frames 1", "press Canvas/PanelMenu/Title", "frames 1", "press Canvas/Create", "frames 2");
            Assert.NotNull(GameObject.Find("Canvas/Panel0/cube orcle"));
            Assert.Null(GameObject.Find("Canvas/Panel0/cube rocks"));
        }

        [Fact]
        public void DeletingOrRotatingOneOfSeveralPartsChangesItsOwnEntry()
        {
            using GameHost game = Editor();
            game.Run(Cell(0, 1), "press Canvas/Panel0/cube grass", Cell(1, 1), "press Canvas/Panel1/orcle", Cell(2, 1), "press Canvas/Panel1/door");
            // In delete mode a click on the empty cell (3, 1) removes nothing and leaves the mode
            // on, so the next click on (1, 1) deletes the orcle.
            game.Run("press Canvas/Delete", Cell(3, 1), Cell(1, 1), "frames 1");
            Assert.Null(GameObject.Find("orcle(Clone)"));
            Assert.Equal(new[] { "cube", "door" }, Objects.Select(o => (string)o["name"]));
            // The private madeObjects_ list shrinks along with the json list.
            Assert.Equal(2, GameHost.Field<List<GameObject>>(Manager, "madeObjects_").Count);
            // Each of the two rotate clicks on the door adds 45 degrees, while the cube stays at
            // 0.
            game.Run("press Canvas/Rotate", Cell(2, 1), Cell(2, 1));
            Assert.Equal(new object[] { 0, 90 }, Objects.Select(o => o["rotation"]));
            Assert.Equal(90f, GameObject.Find("door(Clone)").transform.eulerAngles.y, 3);
            Assert.Equal(0f, GameObject.Find("cube(Clone)").transform.eulerAngles.y, 3);
        }

        [Fact]
        public void ASecondPlayerReplacesTheFirstInBothLists()
        {
            using GameHost game = Editor();
            game.Run(Cell(0, 1), "press Canvas/Panel1/player", Cell(1, 1), "press Canvas/Panel0/cube grass", Cell(3, 2), "press Canvas/Panel1/player", "frames 1");
            Assert.Equal(new[] { "cube", "player" }, Objects.Select(o => (string)o["name"]));
            // The player's entry moves to the end of the list with the new position, stored as a
            // list of floats.
            Assert.Equal(new List<float> { 3, 2, 0 }, (List<float>)Objects[1]["position"]);
            Assert.Equal(new[] { "cube(Clone)", "Player" }, GameHost.Field<List<GameObject>>(Manager, "madeObjects_").Select(g => g.name));
            // Only one player object is left in the scene, under either name.
            Assert.Single(Engine.SceneObjects(), g => g.name == "Player" || g.name == "player(Clone)");
        }

        [Fact]
        public void LiftDestinationsAppendTriplesToTheLastLiftAndNeedOne()
        {
            using GameHost game = Editor();
            // A destination with no lift before it adds no entry.
            game.Run(Cell(0, 1), "press Canvas/Panel2/liftDestination");
            Assert.Empty(Objects);
            // The lift takes the still-selected cell (0, 1), and each destination appends its
            // cell: 0,1,0 then 2,3,0 then -1,1,0.
            game.Run("press Canvas/Panel2/lift", Cell(2, 3), "press Canvas/Panel2/liftDestination", Cell(-1, 1), "press Canvas/Panel2/liftDestination");
            Assert.Equal("0,1,0,2,3,0,-1,1,0", Objects[0]["material"]);
            // Deleting the lift removes its entry and its markers, and a later destination has no
            // lift to join.
            game.Run("press Canvas/Delete", Cell(0, 1), "frames 1", "press Canvas/Panel2/liftDestination");
            Assert.Empty(Objects);
            Assert.DoesNotContain(Engine.SceneObjects(), g => g.name == "liftDestinationTransparency(Clone)");
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}

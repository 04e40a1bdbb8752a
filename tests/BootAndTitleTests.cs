/*
 * Drives the game from boot to the title screen through a GameHost, which each test builds, feeds
 * text commands with Run and can restart on the same data folder. The tests check four things: the
 * save the game writes or upgrades, read back through SaveFile or by decrypting save.dat with AES;
 * the fields of game.Game; the scene and exception lines the host prints; and the title camera and
 * model. Save builds the save texts the hosts start from.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 1 and 2: boot and save, the title; and the save's rules.</summary>
    public class BootAndTitleTests
    {
        /// <summary>
        /// The thirteen stage keys a fresh save must hold.
        /// </summary>
        private static readonly string[] StageKeys =
        {
            "First 2D Stage", "First 3D Stage", "Lift Lift", "Green Hill", "Grass Fort", "Orcles", "Look for Rocks",
            "Magical Lift", "Climbing", "Big Desert", "Guardian at Dusk", "Big Big Big Desert", "Go to the Sky"
        };

        /// <summary>A save text with the given keys only.</summary>
        public static string Save(params (string key, string value)[] entries)
        {
            // All values are strings, as in the game's own save, so "01" keeps its leading zero; a
            // key given twice makes ToDictionary throw.
            return MiniJSON.Json.Serialize(entries.ToDictionary(e => e.key, e => (object)e.value));
        }

        [Fact]
        public void FirstRunWritesDefaultSaveAndSecondRunKeepsProgress()
        {
            using GameHost game = new GameHost();
            // Five frames are enough to boot, write the missing save and reach the title, whose
            // scene the host prints.
            string printed = game.Run("frames 5");
            Assert.Contains("scene: Title", printed);
            Dictionary<string, object> save = game.SaveFile();
            // The file holds AES text; a decrypted form ending in a brace shows the whole JSON
            // object was written, and the ordinal comparison applies no culture rules.
            Assert.EndsWith("}", AES.Decrypt(System.IO.File.ReadAllText(System.IO.Path.Combine(game.Data, "save.dat"))), System.StringComparison.Ordinal);
            foreach (string key in StageKeys)
            {
                // Lift Lift and Big Desert start at "00", and every other stage starts at "0".
                Assert.Equal(key == "Lift Lift" || key == "Big Desert" ? "00" : "0", save[key]);
            }
            Assert.Equal("5", save["Ads Number"]);
            foreach (string key in new[] { "Ads Count", "Use Manual Mode in Create", "Invert Camera Rotation", "FastestQuality", "SimpleQuality", "GreatQuality", "First Play", "First Create" })
            {
                Assert.Equal("0", save[key]);
            }

            // The count is set in memory, written and read back after a restart on the same
            // folder, so a 4 that survives shows the second boot loads the file rather than
            // writing defaults over it.
            game.Game.adsCount_ = 4;
            game.Game.WriteSaveData();
            game.Restart();
            Assert.Contains("scene: Title", game.Run("frames 5"));
            Assert.Equal(4, game.Game.adsCount_);
            Assert.Equal("4", game.SaveFile()["Ads Count"]);
            // The exception count covers both boots.
            Assert.Equal(0, UnityEngine.Engine.ExceptionCount);
        }

        [Fact]
        public void OlderSaveGetsMissingKeysAndKeepsProgress()
        {
            using GameHost game = new GameHost(Save(("Ads Number", "2"), ("First 2D Stage", "1"), ("Lift Lift", "01")));
            game.Run("frames 3");
            Dictionary<string, object> save = game.SaveFile();
            Assert.Equal("1", save["First 2D Stage"]);
            Assert.Equal("01", save["Lift Lift"]);
            Assert.Equal("00", save["Big Desert"]);
            Assert.Equal("0", save["Go to the Sky"]);
            Assert.Equal("2", save["Ads Number"]);
            Assert.Equal("0", save["Ads Count"]);
            Assert.Equal("0", save["Invert Camera Rotation"]);
            // A save from before "First Play" counts the tutorial as played once First 2D Stage is cleared.
            Assert.Equal("1", save["First Play"]);
            Assert.True(game.Game.firsts_[ConstantValues.First.Play]);
            Assert.Equal("0", save["First Create"]);
        }

        [Fact]
        public void OlderSaveWithoutClearsOrWithEditorFilesFillsFirstsFromThem()
        {
            // The folder exists before the host starts, so the editor's temp file is present at
            // boot; with First 2D Stage at "0", First Create turns "1" while First Play stays "0".
            string data = GameHost.NewDataFolder();
            System.IO.File.WriteAllText(System.IO.Path.Combine(data, ".temp.athc3d"), "{}");
            using GameHost game = new GameHost(Save(("Ads Number", "5"), ("First 2D Stage", "0")), data);
            game.Run("frames 3");
            Assert.Equal("0", game.SaveFile()["First Play"]);
            Assert.Equal("1", game.SaveFile()["First Create"]);
        }

        [Fact]
        public void SavedOptionsAreReadAndTitleAppliesQuality()
        {
            using GameHost game = new GameHost(Save(("Ads Number", "5"), ("Use Manual Mode in Create", "1"), ("Invert Camera Rotation", "1"), ("FastestQuality", "0"), ("SimpleQuality", "1")));
            game.Run("frames 10");
            Assert.True(game.Game.options_[ConstantValues.Options.UseManualModeInCreate]);
            Assert.True(game.Game.options_[ConstantValues.Options.InvertCameraRotation]);
            Assert.True(game.Game.options_[ConstantValues.Options.SimpleQuality]);
            // After ten frames the title has applied the saved quality, and SimpleQuality gives
            // level 1.
            Assert.Equal(1, QualitySettings.GetQualityLevel());
        }

        [Fact]
        public void SaveWithoutAdsNumberStopsTheLoadThere()
        {
            using GameHost game = new GameHost(Save(("First Play", "1"), ("Invert Camera Rotation", "1")));
            string printed = game.Run("frames 3");
            Assert.Contains("KeyNotFoundException", printed);
            Assert.False(game.Game.options_[ConstantValues.Options.InvertCameraRotation]);
        }

        [Fact]
        public void TitleTurnsItsCameraAndItsButtonsLoadEachScene()
        {
            using GameHost game = new GameHost();
            game.Run("frames 5");
            Transform camera = GameObject.Find("Main Camera").transform;
            // Ten frames turn the title camera 2 degrees about y, which is 0.2 degrees a frame,
            // checked to two decimals.
            float before = camera.eulerAngles.y;
            game.Run("frames 10");
            Assert.Equal(before + 2f, camera.eulerAngles.y, 2);

            // Each title button under Canvas paired with the scene it loads; Network leads to the
            // scene named Load.
            foreach ((string button, string scene) in new[] { ("StageSelect", "StageSelect"), ("Create", "Create"), ("Option", "Option"), ("Play", "Play"), ("Network", "Load") })
            {
                // The restart makes each press start from a fresh title, not from the scene the
                // previous button loaded.
                game.Restart();
                game.Run("frames 3");
                // One frame after the press is enough for the new scene to be printed and for
                // loadedLevelName to change.
                Assert.Contains("scene: " + scene, game.Run("press Canvas/" + button, "frames 1"));
                Assert.Equal(scene, Application.loadedLevelName);
            }
        }

        [Fact]
        public void JoystickAxesDriveTheTitleModel()
        {
            using GameHost game = new GameHost();
            // Holding the stick fully right for five frames gives the title model a Speed of 6 and
            // a nonzero Direction.
            game.Run("frames 3", "axis Horizontal 1", "frames 5");
            Animator animator = GameObject.Find("Model").GetComponent<Animator>();
            Assert.Equal(6f, animator.GetFloat("Speed"), 3);
            Assert.NotEqual(0f, animator.GetFloat("Direction"));
            // One frame at rest brings both values back to 0, so neither eases toward zero over
            // several frames.
            game.Run("axis Horizontal 0", "frames 1");
            Assert.Equal(0f, animator.GetFloat("Speed"), 3);
            Assert.Equal(0f, animator.GetFloat("Direction"), 3);
        }
    }
}

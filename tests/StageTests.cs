/*
 * Drives a GameHost with scripted commands (axis, frames, key, press), then reads scene objects,
 * the StageController and the save file to check stage select, stage ends and progress flags. The
 * helpers do the setup: Walk and Up build command lists, Part and Save build stage-file text and
 * saves, StageSelect boots a host into that scene, and Run flattens mixed commands. Each test owns
 * its host and disposes it with using. Assertions on printed output look for the "scene: Name"
 * lines the host reports.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 3, 6 and 7: stage select, game over and game clear; and the progress rules they rest on.</summary>
    public class StageTests
    {
        /// <summary>Commands that walk the player dx units along x (about 0.042 a frame) and stop.</summary>
        public static string[] Walk(float dx)
        {
            // Frames come from |dx| / 0.042 rounded, so Walk(3) gives axis 1 for 71 frames (3 /
            // 0.042 ≈ 71.4) and Walk(-1.3f) gives axis -1 for 31 frames; a dx of 0 gives axis 0
            // for 0 frames.
            return new[] { "axis Horizontal " + Math.Sign(dx), "frames " + (int)Math.Round(Math.Abs(dx) / 0.042f), "axis Horizontal 0" };
        }

        /// <summary>Pushes up for a frame (a door opens), then runs the fade's frames and the stage's load.</summary>
        public static readonly string[] Up = { "axis Vertical 1", "frames 1", "axis Vertical 0", "frames 23" };

        /// <summary>One stage object as the stage files write it.</summary>
        public static string Part(string name, float x, float y, string material = "null", float scaleX = 1)
        {
            // InvariantCulture keeps decimal points as "." in any locale, so 1.5 never prints as
            // "1,5" inside the array text. Doubled braces are literal braces in the format, so
            // Part("heart", 3, 1, "max") yields {"name": "heart", "material": "max", "position":
            // [3, 1, 0], "scale": [1, 1, 1]}.
            return string.Format(CultureInfo.InvariantCulture, "{{\"name\": \"{0}\", \"material\": \"{1}\", \"position\": [{2}, {3}, 0], \"scale\": [{4}, 1, 1]}}", name, material, x, y, scaleX);
        }

        /// <summary>A save from "key=value;key=value" text, with the countdown every save holds.</summary>
        public static string Save(string entries)
        {
            // "Ads Number=5;" is prepended unless the text already names that key. Empty segments
            // are dropped, so "" yields only that pair. Every remaining entry must contain "=" or
            // the [1] index throws. Values stay strings, so "Lift Lift=10" becomes ("Lift Lift",
            // "10").
            return BootAndTitleTests.Save((entries.Contains("Ads Number") ? entries : "Ads Number=5;" + entries)
                .Split(';', StringSplitOptions.RemoveEmptyEntries).Select(e => (e.Split('=')[0], e.Split('=')[1])).ToArray());
        }

        /// <summary>The host on that save, in StageSelect.</summary>
        public static GameHost StageSelect(string save = null, string data = null)
        {
            GameHost game = new GameHost(save, data);
            // The order matters: three frames to boot, a press on the StageSelect button, then
            // three frames for the new scene to settle.
            game.Run("frames 3", "press Canvas/StageSelect", "frames 3");
            return game;
        }

        public static string Run(GameHost game, params object[] commands)
        {
            // An array argument is spliced in whole; any other argument is cast to string, so
            // passing a non-string value throws InvalidCastException.
            return game.Run(commands.SelectMany(c => c as string[] ?? new[] { (string)c }).ToArray());
        }

        private static StageController Stage
        {
            // Looked up on every access rather than cached, so it always reads the StageController
            // of the scene loaded at that moment.
            get { return GameObject.Find("StageController").GetComponent<StageController>(); }
        }

        private static Door DoorOf(string stageName)
        {
            // First throws if no active scene object carries a Door with that stage name.
            return Engine.SceneObjects().Select(g => g.GetComponent<Door>()).First(d => d != null && d.stageName_ == stageName);
        }

        private static float PlayerX
        {
            get { return GameObject.Find("Player").transform.position.x; }
        }

        [Fact]
        public void StageSelectShowsDoorsByProgressAndASavedStageDoorEntersIt()
        {
            string data = GameHost.NewDataFolder();
            // Writes a custom stage into a fresh data folder. Its heart object and its "dusksky"
            // sky are what later prove this file was the one loaded.
            File.WriteAllText(Path.Combine(data, "mine.athc2d"), "{\"dimension\": \"2d\", \"sky\": \"dusksky\", \"objects\": ["
                + string.Join(", ", Part("cube", 0, 0, "red", 9), Part("player", 0, 1), Part("heart", 3, 1, "max")) + "]}");
            using GameHost game = StageSelect(Save("First Play=1;First 2D Stage=1;Lift Lift=10;Green Hill=0"), data);

            // Asserts both the listed doors and their order in doors_.
            Assert.Equal(new[] { "First 2D Stage", "First 3D Stage", "Lift Lift", "Green Hill", "Orcles", "Grass Fort" }, Stage.doors_.Select(d => d.GetComponent<Door>().stageName_));
            Assert.False(DoorOf("Orcles").gameObject.activeSelf);
            Assert.False(DoorOf("Grass Fort").canOpen_);
            Assert.True(DoorOf("First 3D Stage").canOpen_);
            // Green is asserted for a stage saved as "1", and yellow for Lift Lift saved as "10".
            Assert.Equal(new Color(0, 1, 0), DoorOf("First 2D Stage").GetComponent<Renderer>().material.color);
            Assert.Equal(new Color(1, 1, 0), DoorOf("Lift Lift").GetComponent<Renderer>().material.color);
            Assert.Equal(new Vector3(-6, 2, 0), DoorOf("mine.athc2d").transform.position);
            // The custom door sits at (-6, 2, 0), and exactly three cube clones lie at x of -5 or
            // less.
            Assert.Equal(3, Engine.SceneObjects().Count(g => g.name == "cube(Clone)" && g.transform.position.x <= -5));

            string printed = Run(game, Walk(-3), Up);
            Assert.Contains("scene: Play", printed);
            Assert.NotNull(GameObject.Find("heart(Clone)"));
            // The skybox name matches the file's "sky" value, and the heart clone matches its
            // objects list.
            Assert.Equal("dusksky", RenderSettings.skybox.name);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Theory]
        [InlineData("First Play=0;Guardian at Dusk=1", "tutorial_select.athc2d", 1)]
        [InlineData("First Play=1", "stage_select.athc2d", 6)]
        [InlineData("First Play=1;Grass Fort=1", "stage_select2.athc2d", 12)]
        [InlineData("First Play=1;Grass Fort=1;Guardian at Dusk=1", "stage_select3.athc2d", 13)]
        public void WhichStageSelectReadPicksTheMapByProgress(string save, string map, int doors)
        {
            using GameHost game = StageSelect(Save(save));
            Assert.Equal(map, Stage.fileName_);
            Assert.Equal(doors, Stage.doors_.Count);
            // Only the one-door map (the tutorial select) shows SpinHere, while the Jump control
            // is present on every map.
            Assert.Equal(doors == 1, GameObject.Find("Canvas/SpinHere") != null);
            Assert.NotNull(GameObject.Find("Canvas/Controls/Jump"));
        }

        [Theory]
        [InlineData("Lift Lift=01", "Orcles", 0)]
        [InlineData("Lift Lift=11", "Orcles", 0)]
        [InlineData("Lift Lift=10", "Orcles", 1)]
        [InlineData("Big Desert=01", "Big Big Big Desert", 0)]
        [InlineData("Big Desert=10", "Big Big Big Desert", 1)]
        [InlineData("First 2D Stage=1;First 3D Stage=1;Lift Lift=10;Green Hill=1", "Grass Fort", 0)]
        [InlineData("First 2D Stage=1;First 3D Stage=1;Lift Lift=00;Green Hill=1", "Grass Fort", 2)]
        [InlineData("Look for Rocks=1;Magical Lift=1;Climbing=1;Big Desert=01", "Guardian at Dusk", 0)]
        [InlineData("Look for Rocks=1;Magical Lift=0;Climbing=1;Big Desert=11", "Guardian at Dusk", 2)]
        [InlineData("", "Green Hill", 0)]
        [InlineData("", "mine.athc2d", 0)]
        public void HidedStageOpenStateHidesLocksOrOpens(string save, string stage, int state)
        {
            using GameHost game = new GameHost(Save(save));
            game.Run("frames 3");
            // The cases trace as follows. Orcles gives 1 only when Lift Lift is "10", and 0 when
            // it is "01" or "11". Grass Fort gives 2 when Lift Lift is "00" and 0 when it is "10".
            // An empty save gives 0 for Green Hill and for a custom file name.
            Assert.Equal(state, game.Game.HidedStageOpenState(stage));
        }

        [Theory]
        [InlineData("First 2D Stage=0", "First 2D Stage", 0)]
        [InlineData("First 2D Stage=1", "First 2D Stage", 2)]
        [InlineData("Lift Lift=10", "Lift Lift", 1)]
        [InlineData("Lift Lift=11", "Lift Lift", 2)]
        [InlineData("", "tutorial", 0)]
        public void GetStageCompleteStateCountsTheFlags(string save, string stage, int state)
        {
            using GameHost game = new GameHost(Save(save));
            game.Run("frames 3");
            // Saved "0" gives 0, "1" gives 2, "10" gives 1 and "11" gives 2; a stage with no entry
            // gives 0.
            Assert.Equal(state, game.Game.GetStageCompleteState(stage));
        }

        [Theory]
        [InlineData("First 2D Stage", "0", false, "1")]
        [InlineData("First 2D Stage", "1", false, "1")]
        [InlineData("Lift Lift", "00", false, "10")]
        [InlineData("Lift Lift", "00", true, "01")]
        [InlineData("Lift Lift", "01", false, "11")]
        [InlineData("Lift Lift", "10", true, "11")]
        [InlineData("Lift Lift", "10", false, "10")]
        [InlineData("Lift Lift", "01", true, "01")]
        [InlineData("mine.athc2d", null, false, null)]
        public void GameClearSetsTheNormalOrTheHiddenFlag(string stage, string before, bool hided, string after)
        {
            using GameHost game = new GameHost(Save("First Play=0" + (before == null ? "" : ";" + stage + "=" + before)));
            game.Run("frames 3");
            // GraduallyDarken runs first with the stage name, and then GameClear writes that
            // stage's key. A normal clear sets the first character ("00" to "10") and a hidden
            // clear sets the second ("00" to "01"). A single-flag stage becomes "1" either way. A
            // custom file name gets no key.
            game.Game.GraduallyDarken(null, stage, Vector3.zero, string.Empty);
            game.Game.GameClear(hided);
            Dictionary<string, object> save = game.SaveFile();
            Assert.Equal(after, save.ContainsKey(stage) ? save[stage] : null);
            // First Play keeps its saved "0" through a clear.
            Assert.Equal("0", save["First Play"]);
        }

        [Fact]
        public void EscapeEndsTheStageBackAtTheDoorAndCountsDown()
        {
            using GameHost game = StageSelect();
            Run(game, Walk(3), Up);
            Assert.Equal("Play", Application.loadedLevelName);

            // Escape swaps the Player for a PlayerRagdoll in one frame. About twelve frames later
            // the dark panel is past half alpha, and StageSelect loads within ten more frames.
            game.Run("key Escape", "frames 1");
            Assert.NotNull(GameObject.Find("PlayerRagdoll(Clone)"));
            Assert.Null(GameObject.Find("Player"));
            game.Run("frames 12");
            Assert.True(GameObject.Find("Canvas/darkPanel").GetComponent<UnityEngine.UI.Image>().color.a > 0.5f);
            Assert.Contains("scene: StageSelect", game.Run("frames 10"));
            game.Run("frames 1");
            // The precision of 1 compares values rounded to one decimal, so the player must be
            // back near x 0.
            Assert.Equal(0, PlayerX, 1);
            // One failure counts Ads Number down from 5 to 4.
            Assert.Equal("4", game.SaveFile()["Ads Number"]);
        }

        [Theory]
        [InlineData("hp")]
        [InlineData("fall")]
        public void NoHpOrAFallAlsoEndTheStage(string how)
        {
            using GameHost game = StageSelect();
            Run(game, Walk(3), Up, "frames 5");
            if (how == "hp")
            {
                // Setting hp_ to zero directly ends the stage without any damage source.
                GameObject.Find("Player").GetComponent<PlayerController>().hp_ = 0;
            }
            else
            {
                // Walking 4 units left from the entered stage is the fall case; 260 frames then
                // cover both endings.
                Run(game, Walk(-4));
            }
            Assert.Contains("scene: StageSelect", game.Run("frames 260"));
            Assert.Equal(0, PlayerX, 1);
            Assert.Equal("4", game.SaveFile()["Ads Number"]);
        }

        [Fact]
        public void FailuresCountDownToTheAdsSceneButNotFromTitle()
        {
            using GameHost game = StageSelect(Save("Ads Number=1"));
            Run(game, Walk(3), Up, "key Escape");
            string printed = game.Run("frames 25");
            Assert.Contains("scene: StageSelect", printed);
            // At Ads Number 1 a failure reaches the Ads scene as well as StageSelect, and the
            // count afterwards lies between 3 and 7.
            Assert.Contains("scene: Ads", printed);
            Assert.InRange(int.Parse((string)game.SaveFile()["Ads Number"]), 3, 7);

            using GameHost title = new GameHost();
            // This stage is entered from the title through Play and Panel/Start; Escape there
            // prints no scene line in 30 frames and leaves the count at 5.
            title.Run("frames 3", "press Canvas/Play", "frames 2", "press Canvas/Panel/Start", "frames 3", "key Escape");
            Assert.DoesNotContain("scene:", title.Run("frames 30"));
            Assert.Equal("5", title.SaveFile()["Ads Number"]);
        }

        [Fact]
        public void TheGoalDoorClearsTheTutorialWithALightFadeAndOpensTheMap()
        {
            using GameHost game = StageSelect();
            // The goal door fades through lightPanel rather than darkPanel, which is past 0.4
            // alpha after ten frames.
            Run(game, Walk(3), Up, Walk(6), "axis Vertical 1", "frames 1", "axis Vertical 0", "frames 10");
            Assert.True(GameObject.Find("Canvas/lightPanel").GetComponent<UnityEngine.UI.Image>().color.a > 0.4f);
            Assert.Contains("scene: StageSelect", game.Run("frames 12"));
            game.Run("frames 1");
            // Clearing the tutorial sets First Play to "1", so the next select map is
            // stage_select.athc2d.
            Assert.Equal("1", game.SaveFile()["First Play"]);
            Assert.Equal("stage_select.athc2d", Stage.fileName_);
            Assert.Equal(0, PlayerX, 1);
        }

        [Fact]
        public void TheHiddenExitOfLiftLiftSetsItsSecondFlagAndShowsOrcles()
        {
            using GameHost game = StageSelect(Save("First Play=1"));
            // Boards the lift as it comes back to x -2, rides it left and walks on to the hidden exit at -8.
            Run(game, Walk(7), Up, Walk(-1.3f), "frames 175", "axis Horizontal -1", "frames 112", "axis Horizontal 0", Up);
            Assert.Equal("StageSelect", Application.loadedLevelName);
            // The hidden exit sets only Lift Lift's second flag, leaving "01".
            Assert.Equal("01", game.SaveFile()["Lift Lift"]);
            game.Run("frames 1");
            // After one more frame the Orcles door is active, and Lift Lift keeps the same yellow
            // as a "10" save.
            Assert.True(DoorOf("Orcles").gameObject.activeSelf);
            Assert.Equal(new Color(1, 1, 0), DoorOf("Lift Lift").GetComponent<Renderer>().material.color);
        }
    }
}

/*
 * Plays built-in or generated stages through the host and checks how the player, camera, enemies
 * and stage parts behave. PlayStage is the shared entry: it starts a host with an optional save,
 * writes a JSON stage when no built-in name is given, goes from Title to the Play scene, points
 * StageController.fileName_ at the file and then presses Start. Tests move the player with key,
 * click and drag commands or the StageTests helpers, then read positions, animator states, hp
 * fields and object names. Private fields such as hp_ are read and set by name through Build.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Tests.StageTests;

namespace Tests
{
    /// <summary>Jobs 4 and 5: playing a stage, and what each stage object does when the player meets it.</summary>
    public class PlayTests
    {
        /// <summary>
        /// Title's Play scene, its panel Button loading a stage: a built-in one by name, or one written
        /// to the data folder from a floor, the player at x 0 and the given parts.
        /// </summary>
        private static GameHost PlayStage(string builtIn, string dimension, string save, params string[] parts)
        {
            GameHost game = new GameHost(save);
            // A generated stage is named t.athc plus the dimension, as t.athc3d, in the data
            // folder; a built-in name is used as given.
            string file = builtIn ?? Path.Combine(game.Data, "t.athc" + dimension);
            if (builtIn == null)
            {
                // The two Prepend calls apply inside out, so the objects list the grass cube floor
                // first, then the player at x 0, then the given parts.
                File.WriteAllText(file, "{\"dimension\": \"" + dimension + "\", \"sky\": \"bluesky\", \"objects\": ["
                    + string.Join(", ", parts.Prepend(Part("player", 0, 1)).Prepend(Part("cube", 0, 0, "grass", 30))) + "]}");
            }
            game.Run("frames 3", "press Canvas/Play", "frames 2");
            // fileName_ is set after Play loads and before Start is pressed, so the panel loads
            // this file.
            GameObject.Find("StageController").GetComponent<StageController>().fileName_ = file;
            game.Run("press Canvas/Panel/Start", "frames 3");
            return game;
        }

        private static GameHost Custom(params string[] parts)
        {
            // Custom stages are always 2D and start without a save.
            return PlayStage(null, "2d", null, parts);
        }

        private static GameObject Player
        {
            get { return GameObject.Find("Player"); }
        }

        private static PlayerController Controller
        {
            get { return Player.GetComponent<PlayerController>(); }
        }

        private static bool InState(string state)
        {
            // Only animator layer 0 is checked.
            return Player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
        }

        private static T Find<T>() where T : Component
        {
            return Object.FindObjectOfType<T>();
        }

        [Fact]
        public void ADoorStartsABuiltInStageAndKeysMoveJumpAndSpinThePlayer()
        {
            using GameHost game = StageSelect();
            // Walking three units to the door and pressing Up enters the stage, and no .tmp file
            // is left in the data folder.
            Assert.Contains("scene: Play", Run(game, Walk(3), Up, "frames 3"));
            Assert.False(File.Exists(Path.Combine(game.Data, ".tmp")));
            // A 2D stage uses the 2dMain Camera prefab without a CameraOrigin rig.
            Assert.Equal("2dMain Camera(Clone)", Camera.main.name);
            Assert.Null(GameObject.Find("CameraOrigin"));
            Assert.NotNull(GameObject.Find("door(Clone)"));

            Run(game, Walk(1), "frames 1");
            // The precision argument counts decimal places: x is about 1 after one more unit, and
            // the camera follows it to two places.
            Assert.Equal(1f, Player.transform.position.x, 1);
            Assert.Equal(Player.transform.position.x, Camera.main.transform.position.x, 2);
            game.Run("key Space", "frames 20");
            Assert.True(InState("Jump"));
            Assert.True(Player.transform.position.y > 2f);
            // Sixty more frames let the jump finish before Return starts a spin, which spawns
            // NormalSpin.
            game.Run("frames 60", "key Return", "frames 2");
            Assert.True(InState("Spin"));
            Assert.NotNull(GameObject.Find("NormalSpin(Clone)"));

            // At hp 2 the HP bar is 40 wide after one frame.
            Controller.hp_ = 2;
            game.Run("frames 1");
            Assert.Equal(40f, ((RectTransform)GameObject.Find("Canvas/HPBar").transform).sizeDelta.x);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ThePanelButtonLoadsItsStageAndOnScreenControlsDriveThePlayer()
        {
            using GameHost game = PlayStage("First 2D Stage.athc", "2d", null);
            game.Run("frames 2");
            // Once started the panel sits at y 5000, and this 2D stage has no o or pShift
            // controls, unlike the 3D test below.
            Assert.Equal(5000f, GameObject.Find("Canvas/Panel").transform.localPosition.y);
            Assert.Equal(8f, GameObject.Find("door(Clone)").transform.position.x);
            Assert.Null(GameObject.Find("Canvas/Controls/o"));
            Assert.Null(GameObject.Find("Canvas/Controls/pShift"));

            // A drag that starts and ends at the same point still works an on-screen control,
            // leaving the player near x 0.25; clicks at other points jump and spin.
            game.Run("drag 230 140 230 140");
            Assert.Equal(0.25f, Player.transform.position.x, 1);
            game.Run("click 1180 70", "frames 1");
            Assert.True(InState("Jump"));
            game.Run("frames 80", "click 1180 150", "frames 1");
            Assert.True(InState("Spin"));

            float x = Player.transform.position.x;
            // After the drag the player holds its position to two places for five frames, so it
            // does not keep drifting.
            game.Run("drag 220 460 220 460");
            Assert.True(Player.transform.position.x > x + 0.1f);
            x = Player.transform.position.x;
            game.Run("frames 5");
            Assert.Equal(x, Player.transform.position.x, 2);

            // Walking 7.8 brings the player to the door at x 8, and the click enters it, returning
            // to StageSelect.
            Run(game, "frames 40", Walk(7.8f));
            Assert.Contains("scene: StageSelect", game.Run("click 160 210", "frames 22"));
        }

        [Theory]
        [InlineData("0", 330f)]
        [InlineData("1", 30f)]
        public void AThreeDStageOrbitsItsCameraWithOAndP(string invert, float yaw)
        {
            using GameHost game = PlayStage(null, "3d", Save("Invert Camera Rotation=" + invert));
            game.Run("frames 3");
            Assert.Equal("3d2Main Camera(Clone)", Camera.main.name);
            Assert.Equal("CameraOrigin", Camera.main.transform.parent.name);
            Assert.NotNull(GameObject.Find("Canvas/Controls/o"));
            Transform origin = GameObject.Find("CameraOrigin").transform;
            // Three held frames of O turn the yaw 30 degrees: to 330 by default, to 30 with Invert
            // Camera Rotation set to 1.
            game.Run("hold O", "frames 3", "release O");
            Assert.Equal(yaw, origin.eulerAngles.y, 1);
            // P turns it back by the same amount, and the pitch stays at 20.
            game.Run("hold P", "frames 3", "release P");
            Assert.Equal(0f, origin.eulerAngles.y % 360f, 1);
            Assert.Equal(20f, origin.eulerAngles.x, 1);
        }

        [Fact]
        public void OrclesChaseThePlayerAndFallToTheSpinAttack()
        {
            using GameHost game = PlayStage("Orcles.athc", "2d", null);
            game.Run("frames 100");
            // After 100 frames each orcle is right of x -5; two spins then clear them all while hp
            // stays 3.
            Assert.All(Engine.SceneObjects().Where(g => g.name == "orcle(Clone)"), g => Assert.True(g.transform.position.x > -5));
            game.Run("frames 45", "key Return", "frames 80", "key Return", "frames 60");
            Assert.Empty(Engine.SceneObjects().Where(g => g.name == "orcle(Clone)"));
            Assert.Equal(3, Controller.hp_);
        }

        [Theory]
        [InlineData("wizad", 6f, 1f)]
        [InlineData("big_orcle", 6f, 0.5f)]
        [InlineData("orcle", 0f, 4f)]
        public void EnemiesHurtThePlayerByShotOrContact(string enemy, float x, float y)
        {
            using GameHost game = Custom(Part(enemy, x, y));
            // hp starts at 10, so any hit shows as a drop, whether it comes by shot or contact.
            Controller.hp_ = 10;
            game.Run("frames 300");
            Assert.True(Controller.hp_ < 10);
        }

        [Fact]
        public void ARiddenCragHurtsNoOne()
        {
            using GameHost game = Custom(Part("crag", 0, 0.5f));
            // Placed above the crag, the player lands on it: isRided is set and hp stays 3.
            Player.transform.position = new Vector3(0, 2, 0);
            game.Run("frames 100");
            Assert.Equal(1.5f, Player.transform.position.y, 0);
            Assert.True(Find<Crag>().isRided);
            Assert.Equal(3, Controller.hp_);
        }

        [Fact]
        public void TheGuardianBeamsAtAFarPlayerAndTakesItsSwordAtHalfHp()
        {
            using GameHost game = Custom(Part("guardian", 5, 2.23f));
            // Walking six units away puts the player far enough off for the beam to hit.
            Run(game, "frames 10", Walk(-6), "frames 80");
            Assert.True(Controller.hp_ < 3);

            GameObject boss = GameObject.Find("guardian(Clone)");
            Transform sword = boss.transform.Find("円柱");
            // The sword's collider starts off; setting hp_ to 60 moves the sword under Bone.006
            // and enables its collider on the next frame.
            Assert.False(sword.GetComponent<BoxCollider>().enabled);
            Build.Set(boss.GetComponent<Guardian>(), "hp_", 60);
            game.Run("frames 1");
            Assert.Equal("Bone.006", sword.parent.name);
            Assert.True(sword.GetComponent<BoxCollider>().enabled);
        }

        [Fact]
        public void TheGuardiansSwordHitsAPlayerBeforeItsBody()
        {
            using GameHost game = Custom(Part("guardian", 5, 2.23f));
            game.Run("frames 5");
            Build.Set(GameObject.Find("guardian(Clone)").GetComponent<Guardian>(), "hp_", 60);
            // With the sword armed, walking 2.1 toward the guardian is enough to take damage.
            Run(game, "frames 1", Walk(2.1f));
            Assert.True(Controller.hp_ < 3);
        }

        [Fact]
        public void TheSwordPickupSwapsTheSpinWeaponThatHitsHarder()
        {
            using GameHost game = Custom(Part("crag", 2.5f, 0.5f), Part("spin_sword", -2, 1));
            BaseEnemy crag = Find<Crag>();
            game.Run("frames 20", "key Return", "frames 60");
            // A normal spin leaves the crag at hp 9; after the pickup at -2 the weapon is
            // SwordSpin, the pickup's plane is hidden, and a sword spin brings hp to 7.
            Assert.Equal(9, GameHost.Field<int>(crag, "hp_"));

            Run(game, Walk(-1.6f));
            Assert.Equal("SwordSpin", Controller.havingWeaponPrefab_.name);
            Assert.False(Find<SpinItem>().transform.Find("平面").gameObject.activeSelf);
            game.Run("frames 20", "key Return", "frames 3");
            Assert.NotNull(GameObject.Find("SwordSpin(Clone)"));
            game.Run("frames 40");
            Assert.Equal(7, GameHost.Field<int>(crag, "hp_"));
        }

        [Fact]
        public void AKeyKeepsItsDoorShutUntilTaken()
        {
            using GameHost game = Custom(Part("door", 4, 1.5f, "goal"), Part("key", -2, 1, "goal"));
            Door door = Find<Door>();
            // While the key is untaken, canOpen_ is false and DoorProtect stands, so Up at the
            // door loads no scene.
            Assert.False(door.canOpen_);
            Assert.NotNull(GameObject.Find("DoorProtect(Clone)"));
            Assert.DoesNotContain("scene:", Run(game, Walk(4), Up));

            // Walking back to the key at -2 opens the door and removes both the shield and the
            // key; walking 5.5 back and pressing Up then reaches StageSelect.
            Run(game, Walk(-5.5f));
            Assert.True(door.canOpen_);
            Assert.Null(GameObject.Find("DoorProtect(Clone)"));
            Assert.Null(GameObject.Find("Key"));
            Assert.Contains("scene: StageSelect", Run(game, Walk(5.5f), Up));
        }

        [Fact]
        public void HeartsHealUpToTheMaxAndTheMaxHeartRaisesIt()
        {
            using GameHost game = Custom(Part("heart", 2, 1, "normal"), Part("heart", 4, 1, "max"));
            // Each heart's material follows its kind argument, in the order the objects were
            // listed.
            Assert.Equal(new[] { "heart_normal", "heart_max" }, Engine.SceneObjects().Where(g => g.name == "heart(Clone)").Select(g => g.GetComponent<Renderer>().material.name));
            Controller.hp_ = 2;
            // From hp 2 the normal heart heals to 3; the max heart then raises hpMax_ to 6 and
            // fills hp, widening the back bar to 121, and both hearts are used up.
            Run(game, Walk(1.6f));
            Assert.Equal(3, Controller.hp_);
            Run(game, Walk(2));
            Assert.Equal(6, Controller.hp_);
            Assert.Equal(6, Controller.hpMax_);
            Assert.Equal(121f, ((RectTransform)GameObject.Find("Canvas/HPBackBar").transform).sizeDelta.x);
            Assert.Empty(Engine.SceneObjects().Where(g => g.name == "heart(Clone)"));
        }

        /// <summary>On a machine whose locale writes decimals with a comma, as the waypoint text does not.</summary>
        [Fact]
        public void ALiftCarriesItsRiderBetweenItsWaypoints()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE writes 0.6 as 0,6, so parsing the comma-separated waypoints by the current
            // culture would misread them.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using GameHost game = Custom(Part("lift", 0, 0.6f, "0,0.6,0,-4,0.6,0"));
                // After 95 frames the lift is at its second waypoint, x -4, carrying the player
                // below -3 as a grandchild; 100 more frames return it to x 0, and walking off
                // clears the player's parent.
                game.Run("frames 95");
                Transform lift = Find<Lift>().transform;
                Assert.Equal("lift(Clone)", Player.transform.parent.parent.name);
                Assert.Equal(-4f, lift.position.x, 0);
                Assert.Equal(0.6f, lift.position.y, 1);
                Assert.True(Player.transform.position.x < -3f);
                game.Run("frames 100");
                Assert.Equal(0f, lift.position.x, 0);
                Assert.True(Player.transform.position.x > -1f);
                Run(game, Walk(2));
                Assert.Null(Player.transform.parent);
            }
            finally
            {
                // Restored so that later code on this thread does not keep the German culture.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ACloudLetsThePlayerUpThroughItAndHoldsHimOnTop()
        {
            using GameHost game = PlayStage("Go to the Sky.athc", "2d", null);
            Run(game, Walk(3));
            // The jump passes up through the cloud, and the player comes to rest on top at y 3.25.
            game.Run("key Space", "frames 150");
            Assert.Equal(3.25f, Player.transform.position.y, 2);
        }

        [Fact]
        public void TheSandstormWrapsTheCameraAndFollowsThePlayer()
        {
            using GameHost game = PlayStage("Big Desert.athc", "2d", null);
            Run(game, Walk(2));
            Transform storm = GameObject.Find("sandstorm(Clone)").transform;
            // The storm sits on the player, while Sphere1 is under the camera with scale (20, 20,
            // 5) and the given triangle order, and is not left under the storm.
            Assert.Equal(Player.transform.position, storm.position);
            Transform sphere = Camera.main.transform.Find("Sphere1");
            Assert.Equal(new Vector3(20, 20, 5), sphere.localScale);
            Assert.Equal(new[] { 0, 2, 1, 0, 3, 2 }, sphere.GetComponent<MeshFilter>().mesh.triangles);
            Assert.Null(storm.Find("Sphere1"));
        }
    }
}

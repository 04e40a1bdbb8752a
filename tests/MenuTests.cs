/*
 * Drives the options, ads and network scenes through GameHost commands and checks the UI text,
 * saved values and live objects they leave. Each test starts its own host on a fresh data folder,
 * presses, slides or types into named Canvas objects, then reads state back through
 * GameObject.Find, the decrypted save file, or fields on GameController and MyNetworkManager. The
 * network tests use real loopback sockets on port 4444, whose connections complete on other
 * threads, so they poll in real time with RunUntil instead of running a fixed number of frames.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;
using static Tests.BootAndTitleTests;

namespace Tests
{
    /// <summary>Jobs 11 to 13: options, ads and the network screen; and the ads' points rule.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Reads the shown string of a UI Text at a scene path, so the path must exist in the scene
        /// that is loaded now.
        /// </summary>
        private static string TextAt(string path)
        {
            return GameObject.Find(path).GetComponent<Text>().text;
        }

        /// <summary>Runs frames in real time until the line is printed (TCP connects on other threads).</summary>
        private static string RunUntil(GameHost game, string line)
        {
            string printed = string.Empty;
            // Each pass sleeps 20 ms and then runs one frame, adding its output; the wait is
            // capped at 250 passes, about five seconds of sleep, and the text is returned whether
            // or not the line appeared, leaving the caller's Assert.Contains to fail.
            for (int i = 0; i < 250 && !printed.Contains(line); i++)
            {
                Thread.Sleep(20);
                printed += game.Run("frames 1");
            }
            return printed;
        }

        [Fact]
        public void OptionSliderSetsQualityAndLeavingSavesItForTheNextStart()
        {
            using GameHost game = new GameHost();
            // The options screen opens at the top level, Great, before any slide.
            game.Run("frames 5", "press Canvas/Option", "frames 2");
            Assert.Equal("Quality: Great", TextAt("Canvas/QualityText"));
            string[] names = { "Fastest", "Simple", "Great" };
            for (int level = 0; level < 3; level++)
            {
                game.Run("slide Canvas/Slider " + level, "frames 1");
                Assert.Equal("Quality: " + names[level], TextAt("Canvas/QualityText"));
                Assert.Equal(level, QualitySettings.GetQualityLevel());
                // Exactly one of the three quality flags in options_, indexed from FastestQuality,
                // follows the slider: level 1 sets only FastestQuality + 1.
                for (int flag = 0; flag < 3; flag++)
                {
                    Assert.Equal(flag == level, game.Game.options_[ConstantValues.Options.FastestQuality + flag]);
                }
            }

            // Leaving at level 1 must write it to the save, where the three flags are kept as the
            // strings "0", "1" and "0".
            game.Run("slide Canvas/Slider 1", "frames 1");
            Assert.Contains("scene: Title", game.Run("press Canvas/Title", "frames 1"));
            Dictionary<string, object> save = game.SaveFile();
            Assert.Equal(new object[] { "0", "1", "0" }, new[] { save["FastestQuality"], save["SimpleQuality"], save["GreatQuality"] });

            // Restart builds a new Host on the same folder, so quality 1 here can only come from
            // save.dat, and the slider and label are restored from it as well.
            game.Restart();
            game.Run("frames 10");
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            game.Run("press Canvas/Option", "frames 2");
            Assert.Equal(1f, GameObject.Find("Canvas/Slider").GetComponent<Slider>().value);
            Assert.Equal("Quality: Simple", TextAt("Canvas/QualityText"));
        }

        [Fact]
        public void AdsFromStageSelectShowsPointsLeftAndWatchAddsOneAndReturns()
        {
            using GameHost game = new GameHost(Save(("Ads Number", "0"), ("First Play", "1"), ("Ads Count", "1")));
            game.Run("frames 5");
            // With Ads Count 1 the next threshold is 3, so the label reads 3 − 1 = 2 points.
            Assert.Contains("scene: Ads", game.Run("press Canvas/StageSelect", "frames 3"));
            Assert.Equal("Until the next part: 2 points", TextAt("Canvas/AdsCountText"));
            // Entering Ads stores a new countdown in Ads Number, expected between 3 and 7
            // inclusive.
            int countdown = int.Parse((string)game.SaveFile()["Ads Number"]);
            Assert.InRange(countdown, 3, 7);

            // Watch raises the count from 1 to 2 and goes straight back to StageSelect; the next
            // five frames must not load Ads again, and the countdown saved on entry stays as it
            // was.
            string printed = game.Run("press Canvas/Watch", "frames 1");
            Assert.Contains("scene: StageSelect", printed);
            Assert.Equal("2", game.SaveFile()["Ads Count"]);
            Assert.DoesNotContain("scene: Ads", game.Run("frames 5"));
            Assert.Equal(countdown.ToString(), game.SaveFile()["Ads Number"]);
        }

        [Fact]
        public void AdsCountsThePointsLeftToTheNextThresholdAndPicksThePartOnlyOneBefore()
        {
            using GameHost game = new GameHost();
            game.Run("frames 5");
            // Thresholds {1, 3, 6, 7, 10}: counts 0 to 11.
            int[] left = { 1, 2, 1, 3, 2, 1, 1, 3, 2, 1, 0, 0 };
            // For each count, left is the next threshold above it minus the count, and part is
            // that threshold's index only when one point is left, else -1: count 5 gives 6 − 5 = 1
            // and index 2, count 1 gives 3 − 1 = 2 and -1, and counts 10 and 11 have no threshold
            // above them and show 0.
            int[] part = { 0, -1, 1, -1, -1, 2, 3, -1, -1, 4, -1, -1 };
            for (int count = 0; count < left.Length; count++)
            {
                // adsCount_ is set directly and Ads reloaded, so the scene works out both values
                // from it during its first frames.
                game.Game.adsCount_ = count;
                Application.LoadLevel("Ads");
                game.Run("frames 2");
                Assert.Equal("Until the next part: " + left[count] + " points", TextAt("Canvas/AdsCountText"));
                Assert.Equal(part[count], GameHost.Field<int>(GameObject.Find("Ads").GetComponent<Ads>(), "newPartTextureIndex_"));
            }
        }

        [Fact]
        public void WatchReachingAThresholdShowsTheNewPartFallingAwayAndContinueAddsNothing()
        {
            using GameHost game = new GameHost();
            game.Run("frames 5");
            game.Game.adsCount_ = 2;
            Application.LoadLevel("Ads");
            // From 2, Watch reaches threshold 3, whose part at index 1 shows the ball texture in
            // GotThisPartPanel next to ThankYouPanel.
            game.Run("frames 2", "press Canvas/Watch", "frames 1");
            GameObject panel = GameObject.Find("Canvas/GotThisPartPanel");
            Assert.Equal("ball", panel.transform.FindChild("RawImage").GetComponent<RawImage>().texture.name);
            Assert.NotNull(GameObject.Find("Canvas/ThankYouPanel"));

            // For 440 frames no scene loads and the count in memory stays at 2 while the panel
            // falls to between y -900 and -800; only in the next 20 frames does the game return to
            // StageSelect and save 3.
            Assert.DoesNotContain("scene:", game.Run("frames 440"));
            Assert.Equal(2, game.Game.adsCount_);
            Assert.InRange(panel.transform.localPosition.y, -900f, -800f);
            Assert.Contains("scene: StageSelect", game.Run("frames 20"));
            Assert.Equal("3", game.SaveFile()["Ads Count"]);

            Application.LoadLevel("Ads");
            game.Run("frames 2");
            // Continue leaves without a watch, so the count stays 3 both in memory and in the
            // save.
            Assert.Contains("scene: StageSelect", game.Run("press Canvas/Continue", "frames 1"));
            Assert.Equal(3, game.Game.adsCount_);
            Assert.Equal("3", game.SaveFile()["Ads Count"]);
        }

        [Fact]
        public void HostButtonListensOn4444ShowsItsAddressAndConnectsAsPlayerOne()
        {
            using GameHost game = new GameHost();
            game.Run("frames 3", "press Canvas/Network", "frames 2", "press Canvas/Host");
            Assert.Contains("Connected to server", RunUntil(game, "Connected to server"));
            // A second client reaching loopback port 4444 shows that the host is listening there.
            using (TcpClient other = new TcpClient())
            {
                other.Connect(IPAddress.Loopback, 4444);
            }
            // The shown address must parse as IPv4; the host plays as player one and its Client
            // button is disabled.
            Assert.True(IPAddress.TryParse(TextAt("Canvas/HostIpAddress"), out IPAddress shown));
            Assert.Equal(AddressFamily.InterNetwork, shown.AddressFamily);
            Assert.True(GameObject.Find("NetworkManager").GetComponent<MyNetworkManager>().is1P_);
            Assert.False(GameObject.Find("Canvas/Client").GetComponent<UnityEngine.UI.Button>().interactable);
            // The Wait spinner under Host turns each frame, so its z angle differs after one
            // frame.
            Transform wait = GameObject.Find("Canvas/Host/Wait").transform;
            float angle = wait.localEulerAngles.z;
            game.Run("frames 1");
            Assert.NotEqual(angle, wait.localEulerAngles.z);
        }

        [Fact]
        public void ClientButtonIgnoresAnAddressWithoutThreeDotsAndConnectsAsPlayerTwo()
        {
            // Stands for the other machine's host.
            using TcpListener other = new TcpListener(IPAddress.Loopback, 4444);
            // Started before the game, so the client has a listener to reach on 4444; Pending
            // later shows that a connection arrived.
            other.Start();
            using GameHost game = new GameHost();
            // "127.0.1" has only two dots, so Client ignores it: no Wait spinner appears and Host
            // stays usable.
            game.Run("frames 3", "press Canvas/Network", "frames 2", "type Canvas/Address 127.0.1", "press Canvas/Client", "frames 2");
            Assert.Null(GameObject.Find("Canvas/Client/Wait"));
            Assert.True(GameObject.Find("Canvas/Host").GetComponent<UnityEngine.UI.Button>().interactable);

            // A four-part address connects as player two, disables Host and shows Client's
            // spinner, with no exception counted by the engine.
            game.Run("type Canvas/Address 127.0.0.1", "press Canvas/Client");
            Assert.Contains("Connected to server", RunUntil(game, "Connected to server"));
            Assert.True(other.Pending());
            Assert.False(GameObject.Find("NetworkManager").GetComponent<MyNetworkManager>().is1P_);
            Assert.NotNull(GameObject.Find("Canvas/Client/Wait"));
            Assert.False(GameObject.Find("Canvas/Host").GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}

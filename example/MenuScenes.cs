using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The quality slider (0 Fastest, 1 Simple, 2 Great) with its text, and a Button back to Title.</summary>
        private static void Option()
        {
            Transform canvas = Build.Canvas().transform;
            GameObject text = Build.Ui("QualityText", canvas, new Vector2(0, 60), new Vector2(300, 40), typeof(Text));
            GameObject slider = Build.Ui("Slider", canvas, Vector2.zero, new Vector2(300, 20), typeof(Slider));
            Build.Add<SliderController>(slider, "text_", text);
            Build.SceneButton("Title", canvas, new Vector2(0, -200), "Title");
        }

        /// <summary>Ads with its texts, panels and the five new parts' textures; the watch and continue AdsButtons.</summary>
        private static void Ads()
        {
            Transform canvas = Build.Canvas().transform;
            GameObject count = Build.Ui("AdsCountText", canvas, new Vector2(0, 200), new Vector2(400, 40), typeof(Text));
            GameObject thanks = Build.Ui("ThankYouPanel", canvas, new Vector2(0, 50), new Vector2(600, 200), typeof(Image));
            GameObject part = Build.Ui("GotThisPartPanel", canvas, Vector2.zero, new Vector2(400, 400), typeof(Image));
            Build.Ui("RawImage", part.transform, Vector2.zero, new Vector2(256, 256), typeof(RawImage));
            thanks.SetActive(false);
            part.SetActive(false);
            Texture2D[] textures = Array.ConvertAll(new[] { "torch", "ball", "cube_blue_squares", "slope_blue_squares", "cube_orcle" },
                n => new Texture2D(256, 256) { name = n });
            GameObject ads = Build.Object("Ads");
            Build.Add<Ads>(ads, "adsCountText_", count, "thankYouPanel_", thanks, "texturesOfNewParts_", textures, "gotThisPartPanel_", part);
            Pushed<AdsButton>("Watch", canvas, new Vector2(-120, -200), b => b.PushButton, "ads_", ads, "isInAds_", true);
            Pushed<AdsButton>("Continue", canvas, new Vector2(120, -200), b => b.PushButton, "isContinueButton_", true);
        }

        /// <summary>
        /// The network screen: "NetworkManager", the host and client NetButtons with the address field,
        /// their spinning marks and the host's address text, and a Button back to Title.
        /// </summary>
        private static void Load()
        {
            Build.Object("NetworkManager").AddComponent<MyNetworkManager>();
            Transform canvas = Build.Canvas().transform;
            GameObject address = Build.Ui("Address", canvas, new Vector2(0, 120), new Vector2(300, 40), typeof(Image), typeof(InputField));
            GameObject hostAddress = Build.Ui("HostIpAddress", canvas, new Vector2(0, 180), new Vector2(300, 40), typeof(Text));
            hostAddress.SetActive(false);
            GameObject host = Pushed<NetButton>("Host", canvas, new Vector2(-120, 0), b => b.PushButton, "isHost_", true);
            GameObject client = Pushed<NetButton>("Client", canvas, new Vector2(120, 0), b => b.PushButton, "isHost_", false);
            foreach ((GameObject button, GameObject other) in new[] { (host, client), (client, host) })
            {
                GameObject wait = Build.Ui("Wait", button.transform, new Vector2(0, -60), new Vector2(40, 40), typeof(Image));
                wait.SetActive(false);
                NetButton net = button.GetComponent<NetButton>();
                Build.Set(net, "inputField_", address);
                Build.Set(net, "wait_", wait);
                Build.Set(net, "anotherButton_", other);
                Build.Set(net, "hostIpAddress_", hostAddress);
            }
            Build.SceneButton("Title", canvas, new Vector2(0, -200), "Title");
        }

        private static GameObject Pushed<T>(string name, Transform parent, Vector2 position, Func<T, UnityAction> onClick, params object[] fields) where T : Component
        {
            return Build.ScriptButton(name, parent, position, new Vector2(160, 40), onClick, fields).gameObject;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using Example;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The example host on a fresh data folder, driven by the same commands as its stdin.</summary>
    public sealed class GameHost : IDisposable
    {
        private readonly StringWriter output_ = new StringWriter();

        public string Data { get; }

        public Host Host { get; private set; }

        /// <summary>Starts the host; a save text, if given, is written encrypted as save.dat first.</summary>
        public GameHost(string saveJson = null, string data = null)
        {
            Data = data ?? NewDataFolder();
            if (saveJson != null)
            {
                File.WriteAllText(Path.Combine(Data, "save.dat"), AES.EnCrypt(saveJson) + "\n");
            }
            Host = new Host(Data, output_);
        }

        /// <summary>A new empty data folder, for a test that puts files in it before the start.</summary>
        public static string NewDataFolder()
        {
            string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            return data;
        }

        /// <summary>Starts the game again on the same data folder, as a second run does.</summary>
        public void Restart()
        {
            Host = new Host(Data, output_);
        }

        /// <summary>Runs the commands and gives what they printed.</summary>
        public string Run(params string[] commands)
        {
            int start = output_.GetStringBuilder().Length;
            foreach (string command in commands)
            {
                Host.Execute(command);
            }
            return output_.ToString().Substring(start);
        }

        public GameController Game
        {
            get { return GameObject.Find("GameController").GetComponent<GameController>(); }
        }

        public Dictionary<string, object> SaveFile()
        {
            string text = AES.Decrypt(File.ReadAllText(Path.Combine(Data, "save.dat")));
            return (Dictionary<string, object>)MiniJSON.Json.Deserialize(text);
        }

        public static T Field<T>(object target, string name)
        {
            return Build.Get<T>(target, name);
        }

        public void Dispose()
        {
            Engine.Reset();
            try
            {
                Directory.Delete(Data, true);
            }
            catch (IOException)
            {
            }
        }
    }
}

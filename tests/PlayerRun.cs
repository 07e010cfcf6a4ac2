using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>Starts the player as a user does, types a script of commands and returns what it printed.</summary>
    static class PlayerRun
    {
        public static string Run(string script, string dataDir = null)
        {
            dataDir ??= NewDataDir();
            string player = Path.Combine(AppContext.BaseDirectory, "Player.dll");
            ProcessStartInfo start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            start.ArgumentList.Add(player);
            start.ArgumentList.Add("--data");
            start.ArgumentList.Add(dataDir);
            using Process process = Process.Start(start);
            process.StandardInput.Write(script);
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        static readonly object seeding = new object();

        /// <summary>Writes files into a data folder through the ES2 replacement, as an earlier game would have.</summary>
        public static void Seed(string dataDir, Action write)
        {
            lock (seeding)
            {
                Engine.dataPath = dataDir;
                write();
            }
        }

        public static string NewDataDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Game.Tests
{
    /// <summary>
    /// Runs the example host (the game as the engine would run it) in its own process, with its own
    /// PlayerPrefs file, feeding it commands, and returns all it printed.
    /// </summary>
    public sealed class GameRun
    {
        public string Output { get; private set; }
        public string PrefsPath { get; private set; }

        public GameRun(string prefsPath = null)
        {
            PrefsPath = prefsPath ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        }

        public static GameRun Play(string args, params string[] commands)
        {
            return new GameRun().Run(args, commands);
        }

        public GameRun Run(string args, params string[] commands)
        {
            string dll = Path.Combine(AppContext.BaseDirectory, "Example.dll");
            var info = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + args)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            info.Environment["PLAYERPREFS_PATH"] = PrefsPath;
            using (var process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                process.StandardInput.Write(string.Join("\n", commands.Concat(new[] { "quit" })) + "\n");
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                }
                Output = output + error.Result;
            }
            return this;
        }

        /// <summary>
        /// The lines printed by the n-th (from 1) `look` command.
        /// </summary>
        public string[] Look(int n)
        {
            var blocks = Output.Split("look>").Skip(n).FirstOrDefault() ?? "";
            return blocks.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
        }
    }
}

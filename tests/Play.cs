/*
 * Runs the start command's host as the player would: a fresh process fed commands, on a data
 * folder of its own, and returns what it printed.
 */
using System;
using System.Diagnostics;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public static class Play
    {
        public static string NewDataDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary> Runs game code in this process with the given data folder. </summary>
        public static void InProcess(string dataDir, Action action)
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
            action();
        }

        /// <summary> What the host printed for the commands, its log lines in place among them. </summary>
        public static string Run(string dataDir, params string[] commands)
        {
            ProcessStartInfo psi = new ProcessStartInfo("sh")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            psi.ArgumentList.Add("-c");
            psi.ArgumentList.Add("exec dotnet \"$0\" 2>&1");
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
            psi.Environment["GAME_DATA_DIR"] = dataDir;
            using (Process p = Process.Start(psi))
            {
                p.StandardInput.Write(string.Join("\n", commands) + "\n");
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        /// <summary> Loads test level N through test mode, lets it reach Ready and plays it; leaves as the game's own exits do. </summary>
        public static void InGame(int level, Action<GameHost> play, int shellBoxCount = 0)
        {
            InProcess(NewDataDir(), () =>
            {
                PlayerPrefs.SetInt("TestMode", 1);
                PlayerPrefs.SetInt("OpenLevel", level);
                PlayerPrefs.SetInt("ShellBoxCount", shellBoxCount);
                GameHost.Register();
                PlayerLoop.RegisterScene("Blank", () => { });
                try
                {
                    // The title starts what the game keeps across scenes (the ads among them).
                    PlayerLoop.LoadNow("Title");
                    PlayerLoop.LoadNow("Game");
                    GameHost host = new GameHost(TextWriter.Null);
                    host.Wait(5);
                    Assert.Equal(GameManager.GameState.Ready, GameManager.GetGameState());
                    // No jellyfish comes by itself: one crossing a shot would add moves.
                    GlobalData.nJellyfishProbability = -1;
                    play(host);
                }
                finally
                {
                    GameManager.ChangeState(GameManager.GameState.SheetDownLoad);
                    PlayerLoop.LoadNow("Blank");
                }
            });
        }

        /// <summary> The bubble in a grid cell. </summary>
        public static Bubble At(int row, int col)
        {
            return BubbleManager.listBoxGrid[row * BubbleManager.nMaxCol + col].GetBubbleLink();
        }
    }
}

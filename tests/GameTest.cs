using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Game.Scripts;
using Assets.Game.Scripts.Data;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game the way the host program does, on a save file of its own, and fails the test when
    /// game code threw inside a frame.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string prefsPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".json");
        protected readonly List<string> exceptions = new List<string>();

        protected GameTest()
        {
            Application.logMessageReceived = (message, stackTrace, type) =>
            {
                if (type == LogType.Exception)
                {
                    exceptions.Add(message + "\n" + stackTrace);
                }
            };
        }

        protected static GameLocalData data
        {
            get { return GameLocalDataHelper.Instance.data; }
        }

        protected static GameManager game
        {
            get { return GameManager.Instance; }
        }

        /// <summary>
        /// Boots the game; edit changes the save that the game then reads at its start.
        /// </summary>
        protected void Boot(Action<GameLocalData> edit = null)
        {
            if (edit != null)
            {
                PlayerPrefs.FilePath = prefsPath;
                GameLocalDataHelper.Instance.Read();
                edit(data);
                GameLocalDataHelper.Instance.Save();
            }
            Host.Boot(prefsPath);
            Host.Run("wait 1");
        }

        /// <summary>
        /// Boots with the first-game guide already seen and presses Play.
        /// </summary>
        protected void Play(Action<GameLocalData> edit = null)
        {
            Boot(d =>
            {
                d.guid = 2;
                edit?.Invoke(d);
            });
            Do("press but_Play", "wait 0.5");
        }

        /// <summary>
        /// The distance between two points on the ground plane.
        /// </summary>
        protected static float Flat(Vector3 a, Vector3 b)
        {
            return Vector2.Distance(new Vector2(a.x, a.z), new Vector2(b.x, b.z));
        }

        /// <summary>
        /// Runs typed commands and returns what they printed.
        /// </summary>
        protected static string Do(params string[] commands)
        {
            return string.Join("\n", commands.Select(Host.Run));
        }

        public virtual void Dispose()
        {
            Application.logMessageReceived = null;
            File.Delete(prefsPath);
            Assert.Empty(exceptions);
        }
    }
}

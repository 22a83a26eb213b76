// Shared set-up for the tests: a fresh engine stand-in, data folder and (when asked) server stand-in.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using StubServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        GameServer _server;

        protected GameTest()
        {
            Host.Reset();
            Host.Quiet = true;
            Host.DataPath = DataDir;
        }

        /// <summary>The server stand-in on a free loopback port, started on first use.</summary>
        protected GameServer Server
        {
            get
            {
                if (_server == null)
                {
                    _server = new GameServer(AppContext.BaseDirectory);
                    _server.Start();
                }
                return _server;
            }
        }

        /// <summary>Steps frames until the condition holds; gives up only once maxSeconds have passed both
        /// in game time and in wall time, so real HTTP answers have time to arrive.</summary>
        protected static bool Until(Func<bool> condition, float maxSeconds = 15)
        {
            var wall = Stopwatch.StartNew();
            for (float t = 0; !condition(); t += 1 / 30f)
            {
                if (t >= maxSeconds && wall.Elapsed.TotalSeconds >= maxSeconds) return false;
                Host.Step();
                Thread.Sleep(1);
            }
            return true;
        }

        public void Dispose()
        {
            _server?.Dispose();
            Host.Reset();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}

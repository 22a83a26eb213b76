// Stand-in for UnityEngine.Ping (Unity engine): a real ICMP echo, always sent to the host named by
// GAME_PING_HOST (127.0.0.1 when unset), never to the address written in the game's code.
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class Ping
    {
        readonly Task<int> task;

        public Ping(string address) { task = Send(); }

        public bool isDone => task.IsCompleted;
        public int time => isDone ? task.Result : -1;
        public void DestroyPing() { }

        static async Task<int> Send()
        {
            string host = Environment.GetEnvironmentVariable("GAME_PING_HOST");
            try
            {
                using (var p = new System.Net.NetworkInformation.Ping())
                {
                    var sw = Stopwatch.StartNew();
                    var r = await p.SendPingAsync(string.IsNullOrEmpty(host) ? "127.0.0.1" : host, 5000);
                    return r.Status == System.Net.NetworkInformation.IPStatus.Success ? (int)Math.Ceiling(sw.Elapsed.TotalMilliseconds) : -1;
                }
            }
            catch (Exception) { return -1; }
        }
    }
}

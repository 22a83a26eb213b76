using System;
using System.Linq;
using Example;
using Teldavia;
using Teldavia.Persistence;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
namespace Game.Tests
{
    public class T2Scratch : GameTest
    {
        readonly ITestOutputHelper o;
        public T2Scratch(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Explore()
        {
            Program.Register();
            PlayerPrefs.SetString("HERO_PATH", LoginScene.HeroAventureiroPath);
            var sw = System.Diagnostics.Stopwatch.StartNew();
            Host.LoadScene("Login");
            Host.Run(1);
            o.WriteLine("login " + sw.ElapsedMilliseconds);
            Host.LoadScene("Assets/Scenes/T4E1.unity");
            o.WriteLine("flix0 " + Flix.instance.transform.position);
            Host.Run(1);
            o.WriteLine("ep " + sw.ElapsedMilliseconds + " scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            var p = PlayerController.instance;
            o.WriteLine("player " + p?.transform.position + " flix " + Flix.instance.transform.position);
            o.WriteLine(string.Join("\n", Host.Errors));
        }
    }
}

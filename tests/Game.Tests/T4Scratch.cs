using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;
namespace Game.Tests
{
    public class T4Scratch : FlowTest
    {
        readonly ITestOutputHelper o;
        public T4Scratch(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Back()
        {
            LoginToMap("professor", "prof123");
            o.WriteLine(Commands.Show());
            Host.Errors.Clear();
            o.WriteLine(Commands.Run("click SliderButton"));
            Host.Run(0.5f);
            o.WriteLine(Commands.Run("click ExitButton"));
            o.WriteLine("ok " + Soon(() => Scene == "Login"));
            Host.Run(2);
            o.WriteLine(Commands.Show());
            o.WriteLine("ERR " + string.Join("\n", Host.Errors));
            o.WriteLine(Commands.Find("AventureiraButton").GetComponent<Image>().sprite.name);
            Login("professor", "prof123");
            o.WriteLine(Commands.Show());
            o.WriteLine("HUDs " + Object.FindObjectsOfType<MainHUDVisibility>().Length);
        }
    }
}

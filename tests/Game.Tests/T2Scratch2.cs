using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using Teldavia;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;
namespace Game.Tests
{
    public class T2Scratch2 : GameTest
    {
        readonly ITestOutputHelper o;
        public T2Scratch2(ITestOutputHelper o) { this.o = o; }
        void Ep(int n = 1)
        {
            Program.Register();
            PlayerPrefs.SetString("HERO_PATH", LoginScene.HeroAventureiroPath);
            Host.LoadScene("Login");
            Host.Step();
            Host.LoadScene("Assets/Scenes/T4E" + n + ".unity");
            Host.Step();
        }
        [Fact]
        public void Zorgs()
        {
            Ep();
            var p = PlayerController.instance;
            var anim = p.GetComponent<Animator>();
            Zorg z = null; GameObject flag = null; Image bar = null; int died = 0; CanvasGroup eb = null;
            var cube = Host.Prefab("Cube", g => { g.AddComponent<BoxCollider>().isTrigger = true; var c = g.AddComponent<CollectableEnergyCube>(); c.Set("animator", g.AddComponent<Animator>()).Set("collider", g.GetComponent<Collider>()); });
            var hitFx = Host.Prefab("HitFx", g => g.AddComponent<ParticleSystem>());
            Host.Build(() =>
            {
                p.Set("_hitEffectPrefab", hitFx.GetComponent<ParticleSystem>()).Set("attackFX", Build.Add<ParticleSystem>("AttackFX", p.transform));
                var go = Build.Go("Zorg", null, typeof(BoxCollider));
                go.transform.position = new Vector3(0, 0, 3);
                z = go.AddComponent<Zorg>();
                var canvas = Build.Go("HealthCanvas", go.transform);
                bar = Build.Add<Image>("HealthBar", canvas.transform);
                var grad = new Gradient(); grad.SetKeys(new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.green, 1) }, new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
                z.Set("_maxHealth", 3).Set("_visionDistance", 6f).Set("_aggresive", true).Set("_attackRange", 2f).Set("_attackDamage", 2).Set("_attackCooldown", 1f).Set("_layerHitMask", (LayerMask)(-1))
                 .Set("_energyCubePrefab", cube).Set("_dieFX", Host.Prefab("DieFx")).Set("_animator", go.AddComponent<Animator>()).Set("_agent", go.AddComponent<NavMeshAgent>())
                 .Set("_audio", go.AddComponent<AudioSource>()).Set("_hitFX", Build.Add<ParticleSystem>("HitFX", go.transform)).Set("_healthColor", grad).Set("_healthBarImage", bar).Set("_healthBarCanvasGO", canvas);
                z.canInteract = true; z.OnDie = new UnityEvent(); z.OnDie.AddListener(() => died++);
                flag = new GameObject("DeathFlag"); flag.SetActive(false);
                var a = ScriptableObject.CreateInstance<ActivateAction>(); a.targets = new List<GameObject> { flag }; a.setActive = true;
                z.OnDeathCinematic = ScriptableObject.CreateInstance<Cinematic>(); z.OnDeathCinematic.actions = new ActionBase[] { a };
                var ebar = Build.Add<AventureiroEnergyBar>("EnergyBar");
                eb = Build.Group(ebar.gameObject, false);
                ebar.Set("_canvas", eb).Set("_energyBarImage", Build.Add<Image>("EnergyFill", ebar.transform)).Set("_canvasBG", Build.Add<CanvasGroup>("EnergyBG", ebar.transform)).Set("_healthColor", grad);
            });
            var bgm = (AudioSource)AudioManager.Instance.Get("_bgmAS");
            var sfx = (AudioSource)AudioManager.Instance.Get("_sfxAS");
            Host.Run(1);
            o.WriteLine($"idle zpos {z.transform.position} bgm {bgm.clip?.name} eb {eb.alpha}");
            p.MoveTo(new Vector3(0, 0, -2)); Host.Run(1);
            o.WriteLine($"aggro zpos {z.transform.position} ppos {p.transform.position} bgm {bgm.clip?.name} eb {eb.alpha} fill {((Image)eb.transform.Find("EnergyFill").GetComponent<Image>()).fillAmount}");
            Host.Run(2);
            o.WriteLine($"attack zpos {z.transform.position} fwd {z.transform.forward} zattack {z.Get("_animator") is Animator za && za.GetBool("Attack")} energy {p.CurrentEnergy}");
            z.GetComponent<ZorgAnimEventProxy>();
            z.gameObject.AddComponent<ZorgAnimEventProxy>().Set("_zorg", z); z.gameObject.SendMessage("TryHitPlayer"); Host.Step();
            o.WriteLine($"hit energy {p.CurrentEnergy} anim {anim.GetBool("Hit")} last {sfx.oneShots.LastOrDefault()?.name} hitfx {p.GetComponentsInChildren<ParticleSystem>().FirstOrDefault(x => x.name.StartsWith("HitFx"))?.isPlaying}");
            Host.Run(1);
            o.WriteLine($"fill {eb.transform.Find("EnergyFill").GetComponent<Image>().fillAmount}");
            z.OnPointerClick(null); Host.Run(1);
            o.WriteLine($"attack anim {anim.GetBool("attack")} fx {((ParticleSystem)p.Get("attackFX")).isPlaying}");
            z.gameObject.SendMessage("OnParticleCollision", p.gameObject); Host.Run(0.5f);
            o.WriteLine($"bar {bar.fillAmount} col {bar.color} last {sfx.oneShots.LastOrDefault()?.name}");
            z.gameObject.SendMessage("OnParticleCollision", p.gameObject); Host.Run(0.5f);
            z.gameObject.SendMessage("OnParticleCollision", p.gameObject); Host.Step();
            o.WriteLine($"dead died {died} flag {flag.activeSelf} attack {anim.GetBool("attack")} canvas {GameObject.Find("HealthCanvas") != null} diefx {GameObject.Find("DieFx(Clone)") != null}");
            Host.Run(2.5f);
            o.WriteLine($"bgm {bgm.clip?.name} z {z != null}");
            Host.Run(2f);
            var c = GameObject.Find("Cube(Clone)");
            o.WriteLine($"z {z != null} cube {c?.transform.position} diefx {GameObject.Find("DieFx(Clone)") != null}");
            int e0 = p.CurrentEnergy;
            c.SendMessage("OnTriggerEnter", p.GetComponent<Collider>()); Host.Step();
            o.WriteLine($"cube energy {e0}->{p.CurrentEnergy} prof {Teldavia.Persistence.UserProfile.Instance.conceptMap.energyCubes} pref {PlayerPrefs.GetInt("S_ENERGY_CUBES")} last {sfx.oneShots.LastOrDefault()?.name} hud {GameObject.Find("CubeAmount")?.GetComponent<TMPro.TextMeshProUGUI>().text}");
            Host.Run(1.4f);
            o.WriteLine($"cube gone {GameObject.Find("Cube(Clone)") == null}");
            o.WriteLine(string.Join("\n", Host.Errors));
        }
    }
}

/*
 * Tests the Zorg enemy and the energy cube it drops. A shared builder adds a Zorg to an episode
 * scene, with its health bar, effects, audio and navigation, plus the player's hit and attack
 * effects and the HUD energy bar. The tests move the player, advance time, and send the messages
 * that animation events and particle hits would send. They check the switch between game and
 * combat music, chasing and attacking, damage to the player, death after three hits, and the
 * pickup of a cube.
 */
using System.Linq;
using Example;
using Teldavia;
using Teldavia.Persistence;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ZorgTests : EpisodeSceneTest
    {
        /// <summary>
        /// Cube prefab with a trigger collider and an animator, both wired into the collecting
        /// component; the Zorg drops it and the cube test uses it.
        /// </summary>
        static GameObject CubePrefab() => Host.Prefab("EnergyCube", g =>
        {
            g.AddComponent<BoxCollider>().isTrigger = true;
            g.AddComponent<CollectableEnergyCube>().Set("animator", g.AddComponent<Animator>()).Set("collider", g.GetComponent<Collider>());
        });

        Zorg _zorg;
        Image _bar;
        CanvasGroup _energyBar;
        GameObject _died;
        int _deaths;

        // A Zorg at (0, 0, 3) with a health bar, the hero's attack and hit effects, and the HUD's energy bar.
        void Scene(bool aggressive)
        {
            Episode();
            var grad = new Gradient();
            grad.SetKeys(new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.green, 1) }, new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
            var hitFx = Host.Prefab("HitFx", g => g.AddComponent<ParticleSystem>());
            var cube = CubePrefab();
            Host.Build(() =>
            {
                // Gives the player the prefab spawned when it is struck and the particle system
                // played when it attacks; both are checked later.
                P.Set("_hitEffectPrefab", hitFx.GetComponent<ParticleSystem>()).Set("attackFX", Build.Add<ParticleSystem>("AttackFX", P.transform));
                _zorg = At<Zorg>("Zorg", 0, 3);
                var go = _zorg.gameObject;
                var canvas = Build.Go("HealthCanvas", go.transform);
                _bar = Build.Add<Image>("HealthBar", canvas.transform);
                // With three health points, each hit removes a third of the bar. A mask of -1 sets
                // every bit, so every layer counts for hit checks.
                _zorg.Set("_maxHealth", 3).Set("_visionDistance", 6f).Set("_aggresive", aggressive).Set("_attackRange", 2f).Set("_attackDamage", 2).Set("_attackCooldown", 1f)
                     .Set("_layerHitMask", (LayerMask)(-1)).Set("_energyCubePrefab", cube).Set("_dieFX", Host.Prefab("DieFx")).Set("_animator", go.AddComponent<Animator>())
                     .Set("_agent", go.AddComponent<NavMeshAgent>()).Set("_audio", go.AddComponent<AudioSource>()).Set("_hitFX", Build.Add<ParticleSystem>("ZorgHitFx", go.transform))
                     .Set("_healthColor", grad).Set("_healthBarImage", _bar).Set("_healthBarCanvasGO", canvas);
                _zorg.canInteract = true;
                (_zorg.OnDie = new UnityEvent()).AddListener(() => _deaths++);
                // _died keeps the flag object the death cinematic is expected to activate.
                _zorg.OnDeathCinematic = Cine(_died = Flag("DeathPlayed"));
                // Animation events reach the Zorg through this proxy on the model child.
                Build.Go("ZorgModel", go.transform).AddComponent<ZorgAnimEventProxy>().Set("_zorg", _zorg);
                var energy = Build.Add<AventureiroEnergyBar>("EnergyBar");
                energy.Set("_canvas", _energyBar = Build.Group(energy.gameObject, false)).Set("_energyBarImage", Build.Add<Image>("EnergyFill", energy.transform))
                      .Set("_canvasBG", Build.Add<CanvasGroup>("EnergyBG", energy.transform)).Set("_healthColor", grad);
            });
        }

        /// <summary>
        /// Name of the clip on the music source, or null when none is set.
        /// </summary>
        static string Music => Source("_bgmAS").clip?.name;

        [Fact]
        public void J19_Zorg()
        {
            Scene(true);
            var zAnim = (Animator)_zorg.Get("_animator");
            Host.Run(1);
            Assert.Equal("TRACK_GAME", Music);
            // The player is now 5 units from the Zorg at (0, 0, 3), inside vision 6, so the music
            // turns to combat and the energy bar appears.
            P.MoveTo(new Vector3(0, 0, -2));
            Host.Run(1);
            Assert.Equal("TRACK_COMBAT", Music);
            Assert.True(_energyBar.alpha > 0.9f);
            Host.Run(2);
            // Two seconds later the Zorg is inside its attack range of 2 and attacking.
            Assert.True(Vector3.Distance(_zorg.transform.position, P.transform.position) < 2);
            Assert.True(zAnim.GetBool("Attack"));

            _zorg.transform.Find("ZorgModel").SendMessage("TryHitPlayer");   // the attack animation's event
            // One attack of damage 2 leaves 8 energy, which the HUD shows half a second later as a
            // 0.8 fill.
            Assert.Equal(8, P.CurrentEnergy);
            Assert.True(Anim.GetBool("Hit"));
            Assert.Equal("PLAYER_HIT", LastSfx);
            Assert.True(P.GetComponentsInChildren<ParticleSystem>().Single(p => p.name == "HitFx(Clone)").isPlaying);
            Host.Run(0.5f);
            Assert.Equal(0.8f, GameObject.Find("EnergyFill").GetComponent<Image>().fillAmount, 3);

            // A click makes the player attack; each OnParticleCollision message below delivers one
            // hit to the Zorg.
            _zorg.OnPointerClick(null);
            Host.Run(1);
            Assert.True(Anim.GetBool("attack"));
            Assert.True(((ParticleSystem)P.Get("attackFX")).isPlaying);
            _zorg.SendMessage("OnParticleCollision", P.gameObject);
            Host.Run(0.5f);
            // One hit out of three health points leaves 2/3 of the bar.
            Assert.Equal(2 / 3f, _bar.fillAmount, 3);
            Assert.Equal("ZORG_HIT", LastSfx);
            _zorg.SendMessage("OnParticleCollision", P.gameObject);
            Host.Run(0.5f);
            _zorg.SendMessage("OnParticleCollision", P.gameObject);
            Host.Step();
            // The third hit kills it. OnDie fires once and the cinematic flag turns on. The player
            // stops attacking, the health canvas is removed, and the death effect spawns.
            Assert.Equal(1, _deaths);
            Assert.True(_died.activeSelf);
            Assert.False(Anim.GetBool("attack"));
            Assert.Null(GameObject.Find("HealthCanvas"));
            Assert.NotNull(GameObject.Find("DieFx(Clone)"));
            // Hits and interactions after death are ignored: no second death and no new attack.
            _zorg.SendMessage("OnParticleCollision", P.gameObject);
            _zorg.Interact(null);
            Assert.Equal(1, _deaths);
            Assert.False(Anim.GetBool("attack"));

            // Game music is back within 2.5 s, while the Zorg still exists. 1.6 s later it is
            // gone, its death effect is removed and an energy cube is left.
            Host.Run(2.5f);
            Assert.Equal("TRACK_GAME", Music);
            Assert.True(_zorg);
            Host.Run(1.6f);
            Assert.False(_zorg);
            Assert.Null(GameObject.Find("DieFx(Clone)"));
            Assert.NotNull(GameObject.Find("EnergyCube(Clone)"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void J19_AggroNeedsAggressionAndVision()
        {
            Scene(false);
            // At 4 units, within vision 6, a Zorg that is not aggressive stays put and no combat
            // music starts.
            P.SetPosition(new Vector3(0, 0, -1));
            Host.Run(1.5f);
            Assert.Equal("TRACK_GAME", Music);
            Assert.Equal(new Vector3(0, 0, 3), _zorg.transform.position);

            _zorg.Set("_aggresive", true);
            // Once aggression is on, the same position starts combat, so aggression and vision are
            // both needed.
            Host.Run(1);
            Assert.Equal("TRACK_COMBAT", Music);
            // The player runs beyond 1.1 x vision: the Zorg gives up and the game music returns after 2 s.
            P.SetPosition(new Vector3(0, 0, -20));
            Host.Run(1);
            Assert.Equal("TRACK_COMBAT", Music);
            Host.Run(2.5f);
            Assert.Equal("TRACK_GAME", Music);

            // Killed by its first hit while chasing: it chases and attacks no more.
            P.SetPosition(new Vector3(0, 0, -1));
            Host.Run(1);
            // With health set to 1 this hit kills the Zorg mid-chase; the sound log is cleared
            // afterwards so only later sounds are checked.
            _zorg.Set("currentHealth", 1).SendMessage("OnParticleCollision", P.gameObject);
            Source("_sfxAS").oneShots.Clear();
            Host.Run(2);
            // No attack or chase sounds play in the next 2 s.
            Assert.DoesNotContain(Source("_sfxAS").oneShots, c => c.name.StartsWith("ZORG_ATTACK") || c.name.StartsWith("ZORG_CHASE"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void J20_EnergyCube()
        {
            Episode();
            GameObject cube = null;
            var prefab = CubePrefab();
            Host.Build(() => cube = Object.Instantiate(prefab, new Vector3(2, 0, -6), Quaternion.identity));
            P.CurrentEnergy = 5;
            // Sending the trigger message directly with the player's collider performs the pickup.
            cube.SendMessage("OnTriggerEnter", P.GetComponent<Collider>());
            Host.Step();
            // One pickup updates the profile count, the saved preference, the player's energy from
            // 5 to 6, the sound and the HUD amount.
            Assert.Equal(1, UserProfile.Instance.conceptMap.energyCubes);
            Assert.Equal(1, PlayerPrefs.GetInt("S_ENERGY_CUBES"));
            Assert.Equal(6, P.CurrentEnergy);
            Assert.Equal("COLLECT", LastSfx);
            Assert.Equal("1", Text("CubeAmount"));
            Assert.True(cube.GetComponent<Animator>().GetBool("Consumed"));
            // The collider is removed at pickup; the cube lasts past 1.1 s and is destroyed by 1.4
            // s.
            Assert.Null(cube.GetComponent<Collider>());
            Host.Run(1.1f);
            Assert.True(cube);
            Host.Run(0.3f);
            Assert.False(cube);
            Assert.Empty(Host.Errors);
        }
    }
}

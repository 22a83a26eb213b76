/*
 * Offers parameterless methods that each play one fixed SFX through AudioManager; all of them
 * except ThornTrap play the sound on the serialized asource.
 */
using UnityEngine;

namespace Teldavia 
{
	public class SFX_PlayFromClip : TeldaviaBehaviour
	{
        [SerializeField]
        private AudioSource asource;

        public void NaveZorgue_Landing_SFX()
        {
            Singleton<AudioManager>.Instance.PlaySFX(SFX.NAVE_ZORGUE_LANDING, asource);
        }

        public void Gate_Opening()
        {
            Singleton<AudioManager>.Instance.PlaySFX(SFX.GATE_OPENING, asource);
        }

        public void Gate_Closing()
        {
            Singleton<AudioManager>.Instance.PlaySFX(SFX.GATE_CLOSING, asource);
        }

        public void MachineDoors_Opening()
        {
            Singleton<AudioManager>.Instance.PlaySFX(SFX.MACHINE_DOOR_OPENING, asource);
        }

        public void BridgeTileOn()
        {
            Singleton<AudioManager>.Instance.PlaySFX(SFX.BRIDGE_TILE_ON, asource);
        }

        public void ThornTrap()
        {
            // This call uses the overload without a source, so asource plays no part here.
            Singleton<AudioManager>.Instance.PlaySFX(SFX.THORN_TRAP);
        }      
    }
}

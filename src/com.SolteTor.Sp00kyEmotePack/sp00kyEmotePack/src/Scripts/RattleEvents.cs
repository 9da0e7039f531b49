/*
 * Spawns muzzle-flash and shell-eject effects at the "Muzzle" and "Eject" child points of the prop
 * this component sits on. Start copies the effect prefabs from Assets, which LoadAddressables must
 * already have filled, and builds one EffectData for each point. Update moves both EffectData
 * objects to their points' current positions every frame, so Shoot places the effects wherever the
 * animated points are at that moment.
 */
using UnityEngine;
using RoR2;
using UnityEngine.Networking;
using UnityEngine.AddressableAssets;

namespace sp00kyEmotes.Scripts
{
    public class RattleEvents : MonoBehaviour
    {
        GameObject muzzleFlashPrefab;
        GameObject tracerPrefab;
        GameObject hitEffectPrefab;
        GameObject ejectPrefab;
        BulletAttack bulletAttack;
        Ray aimRay;
        ChildLocator childLocator;
        NetworkIdentity identity;

        void Start()
        {
            muzzleFlashPrefab = Assets.muzzleFlashPrefab;
            tracerPrefab = Assets.tracerPrefab;
            hitEffectPrefab = Assets.hitEffectPrefab;
            ejectPrefab = Assets.ejectPrefab;

            aimRay = new Ray(transform.position, transform.forward);
            // Both the NetworkIdentity on the root and aimRay are set here, but only the effect
            // data is used afterwards.
            identity = transform.root.GetComponent<NetworkIdentity>();
            childLocator = GetComponent<ChildLocator>();
            muzzleFlash = new EffectData();
            // The lines after this call read rootObject, so the prop's ChildLocator must list a
            // child named "Muzzle", and the same goes for "Eject" below.
            muzzleFlash.SetNetworkedObjectReference(childLocator.FindChildGameObject("Muzzle"));
            muzzleFlash.origin = muzzleFlash.rootObject.transform.position;
            muzzleFlash.rotation = muzzleFlash.rootObject.transform.rotation;

            ejectEffect = new EffectData();
            ejectEffect.SetNetworkedObjectReference(childLocator.FindChildGameObject("Eject"));
            ejectEffect.origin = ejectEffect.rootObject.transform.position;
        }

        EffectData muzzleFlash;
        EffectData ejectEffect;

		void Update()
        {
            // The children are looked up by name again every frame because they move with the
            // animation.
            muzzleFlash.origin = childLocator.FindChildGameObject("Muzzle").transform.position;
            muzzleFlash.rotation = muzzleFlash.rootObject.transform.rotation;

            ejectEffect.origin = childLocator.FindChildGameObject("Eject").transform.position;
            ejectEffect.rotation = ejectEffect.rootObject.transform.rotation;
        }

        /// <summary>
        /// These bullet settings are not read by Shoot, which spawns only visual effects.
        /// </summary>
        float damage = 1;
        float damageCoef = 1;
        float force = 50f;

        public void Shoot()
        {
            // Passing false keeps each effect on this machine instead of sending it over the
            // network.
            EffectManager.SpawnEffect(muzzleFlashPrefab, muzzleFlash, false);
            EffectManager.SpawnEffect(ejectPrefab, ejectEffect, false);
        }
    }
}

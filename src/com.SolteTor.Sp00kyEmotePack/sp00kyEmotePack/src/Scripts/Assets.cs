/*
 * Loads the pack's Unity asset bundle and Wwise sound bank from the folder that holds this
 * assembly. It then pulls named animation clips and prefabs out of the bundle into static fields,
 * which the plugin registers as emotes. Init runs the bundle load, then the sound bank, then
 * population, because PopulateAssets reads the bundle. The two world-prop prefabs are registered
 * with the emotes API here, and their returned ids are written to the plugin's static fields for
 * later spawns. Game effect prefabs are loaded separately by LoadAddressables, which the plugin
 * calls from Start.
 */
using EmotesAPI;
using System;
using System.Reflection;
using System.IO;
using UnityEngine;
using UnityEngine.AddressableAssets;
using R2API;
using RoR2;

namespace sp00kyEmotes.Scripts
{
    public static class Assets
    {
        /// <summary>
        /// Name of the bundle file, expected next to the plugin DLL with no extension.
        /// </summary>
        internal const String assetBundleName = "sp00kAssets";
        /// <summary>
        /// Base name of the Wwise bank; LoadSoundBank adds ".bnk" to it.
        /// </summary>
        internal const string soundBankName = "Spooky_Month_Pack";

        internal static AssetBundle mainAssetBundle;

        //clips
        public static AnimationClip skeletons;
        public static AnimationClip skeletonsStart;
        public static AnimationClip skeletonsLoop;
        public static AnimationClip ghost;
        public static AnimationClip spookMonth;
        public static AnimationClip tf2Heavy;
        public static AnimationClip danceSkel;
        public static GameObject spookyDanceGO;
        public static AnimationClip spookyMonth2;
        public static GameObject Redead;
		public static GameObject deadSkele;
        public static AnimationClip idle;
        public static GameObject rattleEm;
        public static AnimationClip linkStart;
        public static AnimationClip linkLoop;


        //ror2 prefabs
        public static GameObject muzzleFlashPrefab;
        public static GameObject tracerPrefab;
        public static GameObject hitEffectPrefab;
        public static GameObject ejectPrefab;

        internal static void Init()
        {
            LoadAssetBundle();
            LoadSoundBank();
            PopulateAssets();
        }

        internal static void PopulateAssets()
        {
            // If the bundle is missing, every clip and prefab field stays null and neither world
            // prop is registered, so the plugin's id fields keep their default of 0.
            if (!mainAssetBundle)
            {
                Log.LogError("Sp00kyEmotePack: assetBundle not Found.");
                return;
            }

            skeletons = mainAssetBundle.LoadAsset<AnimationClip>("spooky skele");
            skeletonsStart = mainAssetBundle.LoadAsset<AnimationClip>("spooky skele loop");
            skeletonsLoop = mainAssetBundle.LoadAsset<AnimationClip>("spookylooping");
            ghost = mainAssetBundle.LoadAsset<AnimationClip>("spinning ghost");
            spookMonth = mainAssetBundle.LoadAsset<AnimationClip>("spooky dance");
            tf2Heavy = mainAssetBundle.LoadAsset<AnimationClip>("heavythriller");
            danceSkel = mainAssetBundle.LoadAsset<AnimationClip>("skele dance");
            spookyDanceGO = mainAssetBundle.LoadAsset<GameObject>("SpookyDance");
            Redead = mainAssetBundle.LoadAsset<GameObject>("redead");
            linkStart = mainAssetBundle.LoadAsset<AnimationClip>("Spawn Redead");
            linkLoop = mainAssetBundle.LoadAsset<AnimationClip>("redeadLinkAttackLoop");
            deadSkele = mainAssetBundle.LoadAsset<GameObject>("imDeadSkele");
            // The id returned here is what DeadComp later passes to SpawnWorldProp. An empty
            // JoinSpot array is passed for the prop.
            sp00kyEmotesPlugin.deadSkeleInt = CustomEmotesAPI.RegisterWorldProp(deadSkele, new JoinSpot[0]);
            idle = mainAssetBundle.LoadAsset<AnimationClip>("ImDead");
            rattleEm = mainAssetBundle.LoadAsset<GameObject>("RattleEm");
            // Same registration for the Rattle em prop; the plugin's animChanged handler spawns it
            // by this id.
            sp00kyEmotesPlugin.rattleEmInt = CustomEmotesAPI.RegisterWorldProp(rattleEm, new JoinSpot[0]);
        }

        internal static void LoadAssetBundle()
        {
            // The null guard makes repeated calls reuse the bundle that is already loaded instead
            // of loading it again.
            if (mainAssetBundle == null)
            {
                mainAssetBundle = AssetBundle.LoadFromFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), assetBundleName));

                if (!mainAssetBundle)
                {
                    Log.LogError("Sp00kyEmotePack: assetBundle not Found.");
                    return;
                }
            }
        }

        internal static void LoadAddressables()
        {
            // WaitForCompletion blocks until each prefab has loaded, so all four fields are set
            // when this returns. RattleEvents copies them in its own Start.
            muzzleFlashPrefab = Addressables
                .LoadAssetAsync<GameObject>("RoR2/Base/Common/VFX/Muzzleflash1.prefab")
                .WaitForCompletion();
            tracerPrefab = Addressables
                .LoadAssetAsync<GameObject>("RoR2/Base/Commando/TracerCommandoDefault.prefab")
                .WaitForCompletion();
            hitEffectPrefab = Addressables
                .LoadAssetAsync<GameObject>("RoR2/Base/Commando/HitsparkCommando.prefab")
                .WaitForCompletion();
            ejectPrefab = Addressables
                .LoadAssetAsync<GameObject>("RoR2/Base/Bandit2/Bandit2Reload.prefab")
                .WaitForCompletion();
        }

        internal static void LoadSoundBank()
        {
            // Only adds the bank's full path to R2API's SoundAPI list, so the .bnk file has to sit
            // next to the DLL.
            SoundAPI.SoundBanks.Add(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), soundBankName + ".bnk"));
        }
    }
}

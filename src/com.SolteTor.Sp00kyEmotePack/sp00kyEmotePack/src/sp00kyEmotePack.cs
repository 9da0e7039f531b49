/*
 * BepInEx plugin that registers the Halloween emotes with the custom emotes API and reacts to
 * emote changes by attaching props and per-character helpers. Awake sets up logging, loads assets,
 * creates the persistent tracker, registers the animations and two non-animating emotes, and
 * subscribes to animChanged. Start loads the game's effect prefabs afterwards. On each animation
 * change the handler updates the tracker's dancer list, spawns dance or Redead props, and adds or
 * removes DeadComp. On the server it also spawns or destroys the Rattle em prop. Static fields
 * share the last dance playing id and the spawned world props.
 */
using UnityEngine;
using EmotesAPI;
using RoR2;
using System.Collections.Generic;
using System.Linq;
using System;
using BepInEx;
using System.Security;
using System.Security.Permissions;
using R2API;
using R2API.Utils;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;

[module: UnverifiableCode]
[assembly: SecurityPermission(SecurityAction.RequestMinimum, SkipVerification = true)]

namespace sp00kyEmotes
{
    [BepInDependency("com.bepis.r2api")]
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    [R2APISubmoduleDependency("SoundAPI", "PrefabAPI", "LegacyResourcesAPI", "NetworkingAPI")]
    public class sp00kyEmotesPlugin : BaseUnityPlugin
    {
        public const string PluginGUID = "SolteTor.Sp00kyEmotePack";
        public const string PluginAuthor = "SolteTor";
        public const string PluginName = "Sp00kyEmotePack";
        public const string PluginVersion = "1.1.2";
        /// <summary>
        /// Written by spookMonthPostEvent each time the dance audio is posted, and copied into
        /// every new dance prop's WwiseTest. A later post overwrites it.
        /// </summary>
        public static uint playingID;
        public static GameObject tracker;
        /// <summary>
        /// World-prop id set by Assets.PopulateAssets; DeadComp spawns the skeleton with it.
        /// </summary>
        internal static int deadSkeleInt;
        /// <summary>
        /// Latest spawned skeleton; DeadComp destroys it before it spawns a replacement.
        /// </summary>
        internal static GameObject deadSkele;
        /// <summary>
        /// World-prop id set by Assets.PopulateAssets and used when "Rattle em Boys!" starts.
        /// </summary>
        internal static int rattleEmInt;
        /// <summary>
        /// The Rattle em prop spawned most recently on the server, if any.
        /// </summary>
        internal static GameObject rattleEm;

        public void Awake()
        {
            // Logging is set up first because Assets reports a missing bundle through Log.
            Log.Init(Logger);
            Scripts.Assets.Init();

            // The tracker must exist before animChanged can fire, because the handler reads its
            // component without checking for null.
            CreateCollection();

            CustomEmotesAPI.AddCustomAnimation(Scripts.Assets.skeletons, false, "Play_Spooky_scary", "Stop_Spooky_scary", null, null, null, false, false, false, true, false, false);

            AnimationClipParams spookyDanceParams = new AnimationClipParams();
            spookyDanceParams.animationClip = new AnimationClip[] { Scripts.Assets.spookMonth };
            spookyDanceParams.looping = true;
            spookyDanceParams._wwiseEventName = new string[] { "Play_Scary_Swings_loop" };
            spookyDanceParams._wwiseStopEvent = new string[] { "Stop_Scary_Swings_loop" };
            spookyDanceParams.dimWhenClose = false;
            spookyDanceParams.syncAnim = true;
            spookyDanceParams.syncAudio = true;
            // Sound posting goes to spookMonthPostEvent, which enables play-position tracking and
            // stores the playing id that WwiseTest reads.
            spookyDanceParams.customPostEventCodeSync = spookMonthPostEvent;
            CustomEmotesAPI.AddCustomAnimation(spookyDanceParams);

            CustomEmotesAPI.AddCustomAnimation(Scripts.Assets.tf2Heavy, false, "", "", null, null, null, false, false, false, true, false, false);
            CustomEmotesAPI.AddCustomAnimation(Scripts.Assets.ghost, true, "Play_Spooky2", "Stop_Spooky2", null, null, null, false, false, false, true, true, true);
            CustomEmotesAPI.AddCustomAnimation(Scripts.Assets.danceSkel, true, "Play_Spooky3", "Stop_Spooky3", null, null, null, false, false, false, true, true, true);

            AnimationClipParams skeleLoopParams = new AnimationClipParams();
            skeleLoopParams.animationClip = new AnimationClip[] { Scripts.Assets.skeletonsStart };
            skeleLoopParams.looping = false;
            skeleLoopParams.syncAnim = true;
            skeleLoopParams.syncAudio = true;
            // Pairs the non-looping start clip with the loop clip from secondaryAnimation, under
            // the custom name "spooky skele loop".
            skeleLoopParams.secondaryAnimation = new AnimationClip[] { Scripts.Assets.skeletonsLoop };
            skeleLoopParams.customName = "spooky skele loop";
            skeleLoopParams._wwiseEventName = new string[] { "Play_Spooky_scary" };
            skeleLoopParams._wwiseStopEvent = new string[] { "Stop_Spooky_scary" };
            CustomEmotesAPI.AddCustomAnimation(skeleLoopParams);

            AnimationClipParams imDeadParams = new AnimationClipParams();
            imDeadParams.animationClip = new AnimationClip[] { Scripts.Assets.idle };
            imDeadParams.looping = true;
            imDeadParams._wwiseEventName = new string[] { "Play_Man_im_dead" };
            imDeadParams._wwiseStopEvent = new string[] { "Stop_Man_im_dead" };
            imDeadParams.dimWhenClose = false;
            // ImDead is synced for neither animation nor audio. Its sound is posted through
            // ImDeadPostEvent.
            imDeadParams.syncAnim = false;
            imDeadParams.syncAudio = false;
            imDeadParams.customPostEventCodeSync = ImDeadPostEvent;
            CustomEmotesAPI.AddCustomAnimation(imDeadParams);

            // These two entries are names only, with no clip. animChanged reacts to them by
            // spawning or deleting the Rattle em prop, and each name is then passed to
            // BlackListEmote.
            CustomEmotesAPI.AddNonAnimatingEmote("Rattle em Boys!", true);
            CustomEmotesAPI.BlackListEmote("Rattle em Boys!");
            CustomEmotesAPI.AddNonAnimatingEmote("Delete Rattle em", true);
            CustomEmotesAPI.BlackListEmote("Delete Rattle em");

            AnimationClipParams redeadParams = new AnimationClipParams();
            redeadParams.animationClip = new AnimationClip[] { Scripts.Assets.linkStart };
            redeadParams.secondaryAnimation = new AnimationClip[] { Scripts.Assets.linkLoop };
            redeadParams.looping = true;
            redeadParams.dimWhenClose = false;
            redeadParams.syncAnim = false;
            redeadParams.syncAudio = false;
            CustomEmotesAPI.AddCustomAnimation(redeadParams);

            // animJoined is subscribed, but its handler is empty, so all of the work happens in
            // animChanged.
            CustomEmotesAPI.animChanged += CustomEmotesAPI_animChanged;
            CustomEmotesAPI.animJoined += CustomEmotesAPI_animJoined;
        }

        void Start()
        {
            // Runs after Awake and must finish before any RattleEvents Start copies the prefabs;
            // WaitForCompletion inside makes this call blocking.
            Scripts.Assets.LoadAddressables();
        }

        /// <summary>
        /// Multiplies the prop's scale by the mapper's scale in world terms. A parented prop is
        /// detached first, multiplied, and then reattached. For example, with local scale 1 under a
        /// parent of scale 2 and a mapper scale of 1.5, detaching gives 2, multiplying gives 3, and
        /// reattaching gives local 1.5.
        /// </summary>
        public static void ScaleWorldProp(BoneMapper animationPlayer, GameObject prop)
        {
            var parent = prop.transform.parent;

            if (prop.transform.parent == null)
            {
                prop.transform.localScale *= animationPlayer.scale;

                return;
            }

            prop.transform.SetParent(null);
            prop.transform.localScale *= animationPlayer.scale;
            prop.transform.SetParent(parent);
        }

        void CreateCollection()
        {
            // Awake creates this one tracker object. It survives scene loads through
            // DontDestroyOnLoad and is reached through the static tracker field.
            GameObject trackerObject = new GameObject();
            trackerObject.name = "spookyEmoteTracker";
            trackerObject.transform.position = Vector3.zero;
            trackerObject.transform.rotation = Quaternion.Euler(Vector3.zero);
            trackerObject.transform.localScale = Vector3.one;

            trackerObject.AddComponent<Scripts.BoneMapperTracker>();

            DontDestroyOnLoad(trackerObject);

            tracker = trackerObject;
        }

        static void spookMonthPostEvent(BoneMapper mapper)
        {
            // Posts the mapper's current start event on the audio container for its sync slot,
            // with play-position tracking enabled. The returned id is kept in playingID for new
            // WwiseTest props, and the callback does nothing.
            playingID = AkSoundEngine.PostEvent(BoneMapper.startEvents[mapper.currentClip.syncPos][mapper.currEvent],
                CustomEmotesAPI.audioContainers[mapper.currentClip.syncPos],
                (uint)AkCallbackType.AK_EnableGetSourcePlayPosition, SpookCallbackFunction, null);
        }
        static void ImDeadPostEvent(BoneMapper mapper)
        {
            // Uses the same event lookup as the dance, but asks only for an end-of-event callback,
            // which is empty. The playing id is not kept.
            AkSoundEngine.PostEvent(BoneMapper.startEvents[mapper.currentClip.syncPos][mapper.currEvent],
                    CustomEmotesAPI.audioContainers[mapper.currentClip.syncPos],
                    (uint)AkCallbackType.AK_EndOfEvent, ImDeadCallbackFunction, null);
        }
        static void SpookCallbackFunction(object in_cookie, AkCallbackType in_type, object in_info)
        {
        }
        static void ImDeadCallbackFunction(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info)
        {
        }

        void CustomEmotesAPI_animJoined(string joinedAnimation, BoneMapper joiner, BoneMapper host)
        {
        }

        private void CustomEmotesAPI_animChanged(string newAnimation, BoneMapper mapper)
        {
            // index holds the position the next prop will take in mapper.props, that is, the count
            // before Add.
            var index = -1;
            if (newAnimation == "spooky dance")
            {
                // The Contains check keeps each mapper in the tracker list at most once, even if
                // the dance is started again.
                if(!tracker.GetComponent<Scripts.BoneMapperTracker>().boneMappers.Contains(mapper))
                    tracker.GetComponent<Scripts.BoneMapperTracker>().boneMappers.Add(mapper);

                index = mapper.props.Count;

                mapper.props.Add(Instantiate(Scripts.Assets.spookyDanceGO));

                // The spooky dance prefab must carry a WwiseTest. It receives the id from the most
                // recent dance post.
                mapper.props[index].GetComponent<WwiseTest>().playingID = playingID;
                // The prop is attached to the mapper's parent with zero local position and
                // rotation, then ScaleProps sizes the mapper's props.
                mapper.props[index].transform.SetParent(mapper.transform.parent);
                mapper.props[index].transform.localEulerAngles = Vector3.zero;
                mapper.props[index].transform.localPosition = Vector3.zero;

                mapper.ScaleProps();
            }

            // Any other animation takes the mapper out of the list, so the tracker changes speed
            // only for characters that are still dancing.
            if (newAnimation != "spooky dance" && tracker.GetComponent<Scripts.BoneMapperTracker>().boneMappers.Contains(mapper))
            {
                tracker.GetComponent<Scripts.BoneMapperTracker>().boneMappers.Remove(mapper);
            }
            if (newAnimation == "Spawn Redead")
            {
                index = mapper.props.Count;
                // Redead props are placed and scaled the same way as the dance prop, but they are
                // not tracked for speed.
                mapper.props.Add(Instantiate(Scripts.Assets.Redead));


                mapper.props[index].transform.SetParent(mapper.transform.parent);
                mapper.props[index].transform.localRotation = Quaternion.Euler(Vector3.zero);
                mapper.props[index].transform.localPosition = Vector3.zero;

                mapper.ScaleProps();
            }
            if (newAnimation == "ImDead")
            {
                // The guard keeps a single DeadComp per character when ImDead is chosen again.
                if (!mapper.gameObject.GetComponent<DeadComp>())
                {
                    mapper.gameObject.AddComponent<DeadComp>();
                }
            }
            // Makevisible runs before Destroy so the model reappears at once. DeadComp.OnDestroy
            // calls it again when Unity actually destroys the component at the end of the frame,
            // which only writes the same values again.
            if (newAnimation != "ImDead" && mapper.gameObject.GetComponent<DeadComp>())
            {
                mapper.gameObject.GetComponent<DeadComp>().Makevisible();
                UnityEngine.Object.Destroy(mapper.gameObject.GetComponent<DeadComp>());
            }
            // Only the server spawns the prop, and clients receive it through NetworkServer.Spawn.
            // Any previous prop is destroyed first, so only the newest one stays tracked.
            if (newAnimation == "Rattle em Boys!" && NetworkServer.active)
            {
                if (sp00kyEmotesPlugin.rattleEm)
                    NetworkServer.Destroy(sp00kyEmotesPlugin.rattleEm);

                sp00kyEmotesPlugin.rattleEm = CustomEmotesAPI.SpawnWorldProp(sp00kyEmotesPlugin.rattleEmInt);
                // Parenting places the prop 2.5 units along the forward axis of the mapper's
                // parent. Detaching it then leaves the prop fixed in the world.
                rattleEm.transform.SetParent(mapper.transform.parent);
                rattleEm.transform.localPosition = new Vector3(0, 0, 2.5f);
                rattleEm.transform.localRotation = Quaternion.Euler(Vector3.zero);
                rattleEm.transform.SetParent(null);
                NetworkServer.Spawn(rattleEm);
            }                
            // Destroys the tracked prop on the server. The field still holds the destroyed object,
            // which Unity's bool conversion treats as false, so later checks skip it.
            if (newAnimation == "Delete Rattle em" && NetworkServer.active)
            {
                if (sp00kyEmotesPlugin.rattleEm)
                    NetworkServer.Destroy(sp00kyEmotesPlugin.rattleEm);
            }
        }
    }
}

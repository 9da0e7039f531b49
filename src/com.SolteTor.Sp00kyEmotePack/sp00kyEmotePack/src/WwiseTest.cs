/*
 * Makes the spooky dance speed follow its song. While a playing id is set, each frame reads the
 * Wwise event's play position in milliseconds and picks a speed from the times table. It then
 * tells the shared BoneMapperTracker to apply that speed to every dancer. The plugin sets
 * playingID when it instantiates this prop, and the position query only works because that event
 * was posted with AK_EnableGetSourcePlayPosition.
 */
using UnityEngine;
using BepInEx;
using EmotesAPI;
using BepInEx.Logging;
using System.Security;
using System.Security.Permissions;
using R2API;
using RoR2;
using UnityEngine.Networking;

namespace sp00kyEmotes
{
    public class WwiseTest : MonoBehaviour
    {
        public int msTime;
        public uint playingID;
        bool check;
        public bool destroy;

        /// <summary>
        /// Band boundaries in milliseconds: below 3780 the speed is 1, then 2, 4, 2 and 4 between
        /// consecutive entries, and 2 from 54310 up to 83350. For example, a position of 20000 lies
        /// between 13890 and 24000 and gives speed 4. A position exactly on a boundary, or above
        /// 83350, matches no band and leaves the speed as it is.
        /// </summary>
        int[] times = new int[] { 3780, 13890, 24000, 34100, 54310 };
        AKRESULT playPositionResult;
        Scripts.BoneMapperTracker boneMapperTracker;

		void Start()
        {
            boneMapperTracker = sp00kyEmotesPlugin.tracker.GetComponent<Scripts.BoneMapperTracker>();
        }

        private void Update()
        {
            // A playing id of 0 means no event id has been handed over yet, so no position is
            // queried.
            if (playingID == 0)
                return;

            UpdateSpeed();
        }

        void UpdateSpeed()
        {
            playPositionResult = AkSoundEngine.GetSourcePlayPosition(playingID, out msTime);
            if (msTime < times[0])
            {
                // Each branch checks the speed read from the local mapper's a2 and calls the
                // tracker only when that speed differs from the band's value.
                if (CustomEmotesAPI.localMapper.a2.speed != 1)
                    boneMapperTracker.UpdateSpeed(1);
            }

            else if (msTime < times[1] && msTime > times[0])
			{
                if (CustomEmotesAPI.localMapper.a2.speed != 2)
                    boneMapperTracker.UpdateSpeed(2);
            }

            else if (msTime < times[2] && msTime > times[1])
			{
                if (CustomEmotesAPI.localMapper.a2.speed != 4)
                    boneMapperTracker.UpdateSpeed(4);
            }

            else if (msTime < times[3] && msTime > times[2])
			{
                if (CustomEmotesAPI.localMapper.a2.speed != 2)
                    boneMapperTracker.UpdateSpeed(2);
            }

            else if (msTime < times[4] && msTime > times[3])
			{
                if (CustomEmotesAPI.localMapper.a2.speed != 4)
                    boneMapperTracker.UpdateSpeed(4);
            }

            else if (msTime > times[4] && msTime < 83350)
			{
                if (CustomEmotesAPI.localMapper.a2.speed != 2)
                    boneMapperTracker.UpdateSpeed(2);
            }
        }

		void FixedUpdate()
        {

        }
    }
}

// Stand-in for the Wwise sound engine (AkSoundEngine and its types, in the global namespace): it plays nothing. It holds
// the loaded banks and records each posted event with its game object and the game time it started, for the example
// and the tests to read back.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AkCallbackType
{
    AK_EndOfEvent,
    AK_EnableGetSourcePlayPosition
}

public enum AKRESULT
{
    AK_Success,
    AK_Fail
}

public class AkCallbackInfo
{
}

public static class AkSoundEngine
{
    public static readonly List<byte[]> banks = new List<byte[]>();
    public static readonly List<(string name, GameObject gameObject, float time)> posted = new List<(string, GameObject, float)>();

    // Returns the playing id, the event's place in posted counted from 1; an empty name posts nothing and returns 0.
    public static uint PostEvent(string eventName, GameObject gameObject, uint flags, Action<object, AkCallbackType, AkCallbackInfo> callback, object cookie)
    {
        if (string.IsNullOrEmpty(eventName))
        {
            return 0;
        }
        posted.Add((eventName, gameObject, Time.time));
        return (uint)posted.Count;
    }

    public static AKRESULT GetSourcePlayPosition(uint playingId, out int position)
    {
        position = 0;
        if (playingId == 0 || playingId > posted.Count)
        {
            return AKRESULT.AK_Fail;
        }
        position = (int)((Time.time - posted[(int)playingId - 1].time) * 1000);
        return AKRESULT.AK_Success;
    }
}

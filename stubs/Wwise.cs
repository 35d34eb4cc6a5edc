// Stand-in for the Wwise sound engine: posting an event logs it; no sound is played.
using System.Text;
using UnityEngine;

public static class AkSoundEngine
{
    private static uint lastPlayingId;

    // An event's id is the 32-bit FNV-1 hash of its lower-cased name, as the bank gives it.
    public static uint GetIDFromString(string name)
    {
        uint hash = 2166136261;
        foreach (byte b in Encoding.UTF8.GetBytes(name.ToLowerInvariant()))
        {
            hash = unchecked(hash * 16777619) ^ b;
        }
        return hash;
    }

    public static uint PostEvent(uint eventId, GameObject gameObject)
    {
        return Post(eventId, null, gameObject);
    }

    public static uint PostEvent(string eventName, GameObject gameObject)
    {
        return Post(GetIDFromString(eventName), eventName, gameObject);
    }

    private static uint Post(uint eventId, string eventName, GameObject gameObject)
    {
        lastPlayingId++;
        RoR2.GameLog.Write("sound " + eventId + (eventName == null ? "" : " " + eventName) + " on " + RoR2.GameLog.Name(gameObject) + " (playing " + lastPlayingId + ")");
        return lastPlayingId;
    }

    public static void StopPlayingID(uint playingId)
    {
        RoR2.GameLog.Write("sound stopped (playing " + playingId + ")");
    }
}

public class AkEvent : MonoBehaviour
{
}

// Stand-in for the Steamworks.NET SteamManager script: Steam counts as initialized once the host has started the stand-in, and the manager runs the callback pump each frame.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static SteamManager instance;

    public static bool Initialized => SteamAPI.Running;

    private void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Update() => SteamAPI.RunCallbacks();
}

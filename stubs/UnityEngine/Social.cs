// Stand-in for Unity's Social API and the sign-in service behind it, which cannot be reached here: the player is
// never signed in and no leaderboard is shown; each call says so.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("sign-in service unavailable: not signed in");
            callback(false);
        }
    }

    public class SocialPlatform
    {
        public readonly LocalUser localUser = new LocalUser();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static readonly SocialPlatform Active = new SocialPlatform();

        public static void ShowLeaderboardUI() => Debug.Log("sign-in service unavailable: no leaderboard shown");
    }
}

// Stand-in for the Play Games plug-in's platform class, which Activate makes Social.Active. The local user's
// sign-in answers on a later frame: signed in when the device is online. For a signed-in user, increments and
// unlocks are kept per achievement id and logged; otherwise they fail.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        readonly LocalUser user = new LocalUser();
        // Steps incremented per achievement id, and the ids unlocked (read by tests).
        public readonly Dictionary<string, int> Steps = new Dictionary<string, int>();
        public readonly HashSet<string> Unlocked = new HashSet<string>();

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => user;

        // Progress 100 unlocks the achievement.
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated && progress >= 100 && Unlocked.Add(achievementID))
                Debug.Log("Play Games: achievement " + achievementID + " unlocked");
            callback?.Invoke(user.authenticated);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            if (user.authenticated)
            {
                int total;
                Steps.TryGetValue(achievementID, out total);
                Steps[achievementID] = total + steps;
                Debug.Log("Play Games: achievement " + achievementID + " +" + steps + " = " + Steps[achievementID]);
            }
            callback?.Invoke(user.authenticated);
        }

        sealed class SignInRunner : MonoBehaviour { }

        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                var holder = new GameObject("PlayGamesSignIn");
                UnityEngine.Object.DontDestroyOnLoad(holder);
                holder.AddComponent<SignInRunner>().StartCoroutine(SignIn(holder, callback));
            }

            IEnumerator SignIn(GameObject holder, Action<bool> callback)
            {
                yield return null;
                authenticated = Application.internetReachability != NetworkReachability.NotReachable;
                Debug.Log(authenticated ? "Play Games: signed in" : "Play Games: sign-in failed (offline)");
                UnityEngine.Object.Destroy(holder);
                callback?.Invoke(authenticated);
            }
        }
    }
}

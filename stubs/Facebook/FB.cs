// Stand-in for the Facebook SDK's FB class: a sign-in stand-in. Logged out until Login, which answers on a later
// frame (after the SDK's login screen) and signs in the local user described by the JSON file
// EngineSettings.SignInFile (GAME_SIGNIN); no file (or a bad one) = login fails.
// File format:
//   { "id": "100", "name": "Ann",
//     "friends":  [ { "id": "101", "name": "Bob", "installed": true,        // installed = already plays the game
//                     "scores": { "1": 300, "2": 150 } } ],                  // best score per level
//     "requests": [ { "from": "101", "type": 5, "data": "4" } ] }   // type and data as the game's RequestData.Type and Reserved
// AppRequest records the invites sent (SentRequests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;

public static class FB
{
    public sealed class Friend
    {
        public string Id;
        public string Name;
        public bool Installed;
        public Dictionary<int, int> Scores = new Dictionary<int, int>();
    }

    public sealed class Request
    {
        public string From;
        public int Type;
        public string Data;
    }

    public sealed class SentRequest
    {
        public string Message;
        public string[] To;
    }

    static readonly List<Friend> friends = new List<Friend>();
    static readonly List<Request> requests = new List<Request>();
    static readonly List<SentRequest> sent = new List<SentRequest>();

    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; }
    public static string UserName { get; private set; }
    public static IReadOnlyList<Friend> Friends => friends;
    public static IReadOnlyList<Request> Requests => requests;
    public static IReadOnlyList<SentRequest> SentRequests => sent;

    public static void Login(Action<bool> callback)
    {
        var holder = new UnityEngine.GameObject("FacebookLogin");
        UnityEngine.Object.DontDestroyOnLoad(holder);
        holder.AddComponent<LoginRunner>().StartCoroutine(SignIn(holder, callback));
    }

    sealed class LoginRunner : UnityEngine.MonoBehaviour { }

    static IEnumerator SignIn(UnityEngine.GameObject holder, Action<bool> callback)
    {
        yield return null;
        Logout();
        string path = UnityEngine.EngineSettings.SignInFile;
        if (!string.IsNullOrEmpty(path) && File.Exists(path))
        {
            try
            {
                JSONNode user = JSONNode.Parse(File.ReadAllText(path));
                if (user["id"] != null)
                {
                    UserId = user["id"];
                    UserName = user["name"];
                    foreach (JSONNode f in user["friends"].Childs)
                    {
                        Friend friend = new Friend { Id = f["id"], Name = f["name"], Installed = f["installed"].Value == "true" };
                        foreach (JSONNode score in f["scores"].Childs)
                            friend.Scores[int.Parse(score.Key)] = score.AsInt;
                        friends.Add(friend);
                    }
                    foreach (JSONNode r in user["requests"].Childs)
                        requests.Add(new Request { From = r["from"], Type = r["type"].AsInt, Data = r["data"] });
                    IsLoggedIn = true;
                }
            }
            catch (Exception)
            {
                Logout();
            }
        }
        UnityEngine.Object.Destroy(holder);
        if (callback != null)
            callback(IsLoggedIn);
    }

    static void Logout()
    {
        IsLoggedIn = false;
        UserId = null;
        UserName = null;
        friends.Clear();
        requests.Clear();
    }

    // Sends an invite (or any request) to the given friends; fails when logged out.
    public static void AppRequest(string message, string[] to, Action<bool> callback)
    {
        if (IsLoggedIn)
            sent.Add(new SentRequest { Message = message, To = to });
        if (callback != null)
            callback(IsLoggedIn);
    }
}

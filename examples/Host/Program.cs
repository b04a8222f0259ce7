// The host: does Unity's part. Registers the scenes, starts at the menu, then reads typed commands from standard
// input, one a line, and prints what happens (Debug.Log lines, analytics events, notifications).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        // Scenes must be registered before the first LoadScene can find "sceneMenu".
        Scenes.RegisterAll();
        EngineLoop.Log += Console.WriteLine;
        // When the type or event is absent, Subscribe only prints a note to standard error, so the
        // host still runs without these platform parts.
        Subscribe(typeof(Dialog).Assembly.GetType("Mixpanel"), "Logged", "[mixpanel] ");
        Subscribe(typeof(GameObject).Assembly.GetType("UnityEngine.AndroidDevice"), "NotificationLogged", "[notification] ");
        EngineLoop.LoadScene("sceneMenu");
        // One step lets the menu run its start-up before the first command is read.
        EngineLoop.Step();
        string line;
        // QuitRequested is checked before each read, so a quit asked by the game ends the loop
        // without waiting for another line; end of input ends it too.
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Runs of spaces and tabs count as one separator, so "send  A\tB" and "send A B" are
            // the same command.
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and "#" lines are neither echoed nor run.
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            Console.WriteLine("> " + string.Join(" ", words));
            // A missing word (IndexOutOfRangeException), a bad number (FormatException) or an
            // unknown key (ArgumentException) prints a message and the loop goes on; any other
            // exception ends the run.
            try
            {
                // Command returns false only for "quit", which leaves Main without printing
                // "[quit]".
                if (!Command(words)) return;
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException)
            {
                Console.WriteLine("[host] " + ex.Message);
            }
        }
        // Printed only when the game itself asked to quit, not on end of input.
        if (EngineLoop.QuitRequested) Console.WriteLine("[quit]");
    }

    // The platform stand-ins raise these; printed if they exist.
    static void Subscribe(Type type, string eventName, string prefix)
    {
        // The ?. makes a missing type give a null event, handled like a missing event.
        EventInfo ev = type?.GetEvent(eventName, BindingFlags.Public | BindingFlags.Static);
        if (ev == null) Console.Error.WriteLine("[host] no event " + eventName);
        else ev.AddEventHandler(null, (Action<string>)(s => Console.WriteLine(prefix + s)));
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same under every system locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static bool Command(string[] w)
    {
        switch (w[0])
        {
            case "wait":
                EngineLoop.Run(Number(w[1]));
                break;
            case "send":
                GameObject target = Target(w[1]);
                if (target == null) break;
                // Everything after the method name goes as one argument, so "send A M 1 2" sends
                // the string "1 2", while "send A M 3" sends the int 3.
                if (w.Length > 3) target.SendMessage(w[2], Argument(string.Join(" ", w.Skip(3))));
                else target.SendMessage(w[2]);
                // Each input is followed by a step so its effects show before the next command.
                EngineLoop.Step();
                break;
            case "tap":
                // The name is the whole rest of the line, so object names with spaces work.
                GameObject item = Target(string.Join(" ", w.Skip(1)));
                if (item == null) break;
                // As in Unity, a disabled collider takes no tap; sent as a message, an exception is logged and the run goes on.
                if (item.collider == null || item.collider.enabled) item.SendMessage("SimulateClick");
                EngineLoop.Step();
                break;
            case "swipe":
                // Arguments are x1 y1 x2 y2 in screen pixels, z is 0.
                Vector3 from = new Vector3(Number(w[1]), Number(w[2])), to = new Vector3(Number(w[3]), Number(w[4]));
                Input.SetMouse(from, true);
                EngineLoop.Step();
                // Press, ten moves, release: 12 steps in all. From (0,0) to (100,50) the moves
                // land at (10,5), (20,10) … (100,50).
                for (int i = 1; i <= 10; i++)
                {
                    Input.SetMouse(Vector3.Lerp(from, to, i / 10f), true);
                    EngineLoop.Step();
                }
                Input.SetMouse(to, false);
                EngineLoop.Step();
                break;
            case "key":
                if (w[1] != "escape") throw new ArgumentException("only 'key escape' is known");
                Input.PressKey(KeyCode.Escape);
                EngineLoop.Step();
                break;
            case "pause":
            case "resume":
                // "pause" sends true, "resume" sends false.
                EngineLoop.SendApplicationPause(w[0] == "pause");
                EngineLoop.Step();
                break;
            case "show":
                Show();
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("[host] unknown command; known: wait, send, tap, swipe, key escape, pause, resume, show, quit");
                break;
        }
        return true;
    }

    static GameObject Target(string name)
    {
        GameObject go = EngineLoop.Find(name);
        // A missing object prints a message and the command does nothing, so the run goes on.
        if (go == null) Console.WriteLine("[host] no active object " + name);
        return go;
    }

    static object Argument(string s)
    {
        // The order matters: "3" becomes an int, "3.5" a float, "true" or "False" a bool, anything
        // else stays a string.
        if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
        if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
        if (bool.TryParse(s, out bool b)) return b;
        return s;
    }

    static string Try(Func<object> read)
    {
        // Any exception while reading prints "?" so one broken part cannot stop Show.
        try { return Convert.ToString(read(), CultureInfo.InvariantCulture); }
        catch (Exception) { return "?"; }
    }

    // The scene's active dialogs, panels and texts, then score, gold, lives.
    static void Show()
    {
        Console.WriteLine("scene " + Application.loadedLevelName + " at " + Time.realtimeSinceStartup.ToString("F2", CultureInfo.InvariantCulture) + " s");
        foreach (GameObject go in EngineLoop.AllObjects().Where(o => o.activeInHierarchy))
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                // Dialog and Area subclasses print their state; other types named "…Dialog" print
                // without one.
                if (mb is Dialog d) Console.WriteLine("  dialog " + go.name + " (" + mb.GetType().Name + ") " + Try(() => d.CurrentState));
                else if (mb is Area a) Console.WriteLine("  panel " + go.name + " (" + mb.GetType().Name + ") " + Try(() => a.CurrentState));
                else if (mb.GetType().Name.EndsWith("Dialog")) Console.WriteLine("  dialog " + go.name + " (" + mb.GetType().Name + ")");
            }
            // Only objects whose name contains "Text"; the first component with a readable string
            // "text" or "Text" property is printed, the rest skipped.
            if (go.name.Contains("Text"))
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    PropertyInfo p = mb.GetType().GetProperty("text") ?? mb.GetType().GetProperty("Text");
                    if (p != null && p.PropertyType == typeof(string) && p.CanRead)
                    {
                        Console.WriteLine("  text " + go.name + ": " + Try(() => p.GetValue(mb)));
                        break;
                    }
                }
        }
        // The friend list's rows in place order, and the cook (its cup on a won first place).
        foreach (FriendListAreaPlayer row in EngineLoop.FindAll<FriendListAreaPlayer>().OrderBy(r => r.iPosition))
        {
            Console.WriteLine("  row " + row.iPosition + " " + Try(() => row.transform.FindChild("Name").GetComponent<EasyFontTextMesh>().Text) + " " + row.iScore);
        }
        // The map's leaderboard rows top first (rank, name, cups, score, medal, the player's frame), and the invite list.
        foreach (LeaderboardFriendScript r in EngineLoop.FindAll<LeaderboardFriendScript>().OrderBy(r => -r.transform.localPosition.y))
        {
            Console.WriteLine(("  leaderboard " + string.Join(" ", new[] { "Position", "FriendName", "Cups", "Score" }.Select(c => Try(() => r.transform.FindChild(c).GetComponent<EasyFontTextMesh>().Text)))
                + " " + string.Join(" ", new[] { "Trophy", "AvatarRamik" }.Select(c => r.transform.FindChild(c)).Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<tk2dSprite>().spriteName))).TrimEnd());
        }
        // Only entries carrying a toggle are invite rows.
        foreach (RequestData invite in EngineLoop.FindAll<RequestData>().Where(e => e.GetComponent<tk2dUIToggleControl>() != null))
        {
            Console.WriteLine("  invite " + invite.FriendUID + (invite.GetComponent<tk2dUIToggleControl>().IsOn ? " ticked" : ""));
        }
        foreach (ScriptCook cook in EngineLoop.FindAll<ScriptCook>())
        {
            Transform cup = cook.transform.FindChild("cup");
            Console.WriteLine("  cook " + cook.CookType + " " + cook.CurrentState + (cup != null && cup.gameObject.activeSelf ? " with cup" : ""));
        }
        // Flying items at their screen position (what a swipe must cross).
        foreach (ScriptModel m in LevelController.ActiveItems.Where(m => m != null))
        {
            Vector3 p = m.transform.position;
            // World x and y are shifted by half the screen size, giving the pixel coordinates
            // "swipe" takes: x 0 on a 1280-wide screen prints 640.
            Console.WriteLine("  item " + (m.isBonus ? m.BonusType.ToString() : m.ItemType.ToString()) + (m.isFreezed ? " (frozen)" : "")
                + (m.isBurned ? " (burned)" : "") + (m.Rebounded ? " (bubble)" : "") + " at " + (int)(p.x + Screen.width / 2) + " " + (int)(p.y + Screen.height / 2));
        }
        // In a level: cut pieces and splashes on screen, the chain level, the running bonus effects, time scale.
        ScriptBlitzEffect chain = EngineLoop.FindAll<ScriptBlitzEffect>(true).FirstOrDefault();
        // The chain effect is found only in a level, so this block is skipped elsewhere.
        if (chain != null)
        {
            // Substring(11) strips "ScriptBonus", so ScriptBonusFreeze prints as "Freeze". A bonus
            // is listed while any component of exactly that type exists.
            string effects = string.Join(" ", new Type[] { typeof(ScriptBonusFreeze), typeof(ScriptBonusDouble), typeof(ScriptBonusFreedom), typeof(ScriptBonusFrenzy) }
                .Where(t => EngineLoop.FindAll<MonoBehaviour>().Any(b => b.GetType() == t)).Select(t => t.Name.Substring(11)));
            Console.WriteLine("  pieces " + EngineLoop.FindAll<ScriptModelCut>().Count + ", splashes " + EngineLoop.FindAll<ScriptSplash>().Count
                + ", chain " + chain.Level + ", bonuses [" + effects + "], time scale " + Time.timeScale.ToString("0.##", CultureInfo.InvariantCulture));
        }
        // In the map: each waypoint's state, cup, flag and gate, the level the player's marker stands on, the countries.
        MapController map = EngineLoop.FindAll<MapController>().FirstOrDefault();
        if (map != null)
        {
            Vector3 marker = SceneParts.Get<Transform>(map, "playerMarker").position;
            string on = "moving";
            foreach (WayPointAttribs w in EngineLoop.FindAll<WayPointAttribs>().OrderBy(x => x.Level))
            {
                Transform cup = w.GetCup().transform;
                // A cup counts only while active and with a positive x scale.
                Console.WriteLine("  waypoint " + w.Level + " " + w.State + (cup.gameObject.activeSelf && cup.localScale.x > 0 ? " cup" : "")
                    + (SceneParts.Get<SkeletonAnimation>(w, "FlagSprite").gameObject.activeSelf ? " flag" : "") + (w.IsLocked() ? (w.IsOpen() ? " gate open" : " gate closed") : ""));
                // "on level" only while the marker sits exactly at a waypoint's player or gate
                // position; if several match, the highest level wins.
                if (marker == w.PlayerPosition.transform.position || marker == w.GatePlayerPosition.transform.position) on = "on level " + w.Level;
            }
            Console.WriteLine("  marker " + on);
            foreach (LeaderboardCountrySetter c in EngineLoop.FindAll<LeaderboardCountrySetter>().OrderBy(x => x.Index))
                Console.WriteLine("  country " + Try(() => c.Country.CountryType + (c.IsLocked() ? " locked" : " open")));
        }
        ScriptScorebar bar = EngineLoop.FindAll<ScriptScorebar>(true).FirstOrDefault();
        // Outside a level there is no score bar and the score prints "-".
        Console.WriteLine("  score " + (bar == null ? "-" : Try(() => bar.Score)) + ", gold " + Try(() => PlayerData.gold)
            + ", lives " + Try(() => PlayerData.Lives) + ", level " + Try(() => PlayerData.currentLevel));
    }
}

// The map scene (sceneMap): MapController, one waypoint per shipped level, the play, no-lives,
// leaderboard and invite dialogs, the country panel and the menu bar.
using UnityEngine;
using static SceneParts;

public static class SceneMap
{
    // The gate stands on level 19 as on the full map, or on the last level when fewer ship; a
    // country's last level (every 18th) holds its flag.
    private const int GATE_LEVEL = 19;
    private const int LEVELS_PER_COUNTRY = 18;
    private const float MAP_WIDTH = 1100;

    public static void Build()
    {
        MainCamera();
        MapController map = Add<MapController>("MapController");

        int levels = 0;
        while (Resources.Load<LevelController>("LevelData/level-" + (levels + 1)) != null)
        {
            levels++;
        }
        WayPointsController wayPoints = Add<WayPointsController>("WayPoints");
        for (int level = 1; level <= levels; level++)
        {
            WayPoint(wayPoints, level, levels, level == System.Math.Min(GATE_LEVEL, levels));
        }

        PlayDialog playDialog = SceneMenu.HiddenDialog<PlayDialog>("playDialog");
        NoLivesDialog noLivesDialog = SceneMenu.HiddenDialog<NoLivesDialog>("noLivesDialog");
        Set(playDialog, "noLivesDialog", noLivesDialog);
        Button("playButton", playDialog, playDialog, "OnPlayPressed");
        Button("refillButton", noLivesDialog, noLivesDialog, "OnRefillPressed");

        // The leaderboard dialog starts up shown; the country panel's Start hides it.
        LeaderboardDialog leaderboardDialog = SceneMenu.HiddenDialog<LeaderboardDialog>("leaderboardDialog");
        leaderboardDialog.gameObject.SetActive(true);
        Button("connectButton", leaderboardDialog, leaderboardDialog, "OnClickConnectButton");
        LeaderboardCountryPanel panel = CountryPanel(leaderboardDialog);

        InviteDialog inviteDialog = SceneMenu.HiddenDialog<InviteDialog>("inviteDialog");
        inviteDialog.FriendInstantiate = Prefab<GameObject>(INVITE_ENTRY);
        Button("acceptButton", inviteDialog, inviteDialog, "OnAcceptClick");

        ScriptMenuBar menuBar = Add<ScriptMenuBar>("menuBar");
        menuBar.transform.localPosition = new Vector3(-230, 0, -10);

        Set(map, "wayPoints", wayPoints);
        Set(map, "playDialog", playDialog);
        Set(map, "leaderboardPanel", panel);
        Set(map, "inviteDialog", inviteDialog);
        Set(map, "menuBar", menuBar);

        foreach (Component root in new Component[] { map, wayPoints, playDialog, noLivesDialog, leaderboardDialog, panel, inviteDialog, menuBar })
        {
            EngineLoop.Fill(root.gameObject);
        }

        SceneMenu.MenuBarButtons(menuBar);
        Button(Get<ScriptMenuButton>(menuBar, "backButton").gameObject, menuBar, "Close");
        // Settings open from the menu scene only; here the bar's settings dialog stays hidden.
        Get<SettingsDialog>(menuBar, "settingsDialog").gameObject.SetActive(false);
        Toggle(Get<tk2dUIToggleControl>(inviteDialog, "CheckAllButton"), inviteDialog, "OnCheckAllClick");
    }

    /// <summary>
    /// A waypoint as WayPointAttribs finds its parts: nine mode materials, the lid and box it
    /// colours, the gate (Lock/Gate with three key photos, Lock/Close/Lock, Lock/Open), the hidden
    /// flag, and the marker's place before the gate.
    /// </summary>
    private static void WayPoint(WayPointsController wayPoints, int level, int levels, bool locked)
    {
        WayPointAttribs point = Add<WayPointAttribs>("WayPoint" + level, wayPoints);
        point.transform.localPosition = new Vector3(-MAP_WIDTH / 2 + MAP_WIDTH * (level - 1) / levels, 0, 0);
        point.gameObject.AddComponent<tk2dUIItem>();
        point.Level = level;
        Set(point, "Locked", locked);
        Set(point, "LastLevel", level % LEVELS_PER_COUNTRY == 0);
        SkeletonAnimation flag = Add<SkeletonAnimation>("FlagSprite", point);
        flag.gameObject.SetActive(false);
        Set(point, "FlagSprite", flag);
        point.GatePlayerPosition = Child("GatePlayerPosition", point);
        point.GatePlayerPosition.transform.localPosition = new Vector3(-40, 0, 0);
        Set(point, "materials", new Material[9]);
        Set(point, "keyIcons", new tk2dSprite[3]);
        Set(point, "GateAnimations", new tk2dSpriteAnimator[2]);

        GameObject lid = Child("Vrchnak", point);
        lid.AddComponent<MeshRenderer>();
        GameObject box = Child("Krabica", point);
        box.AddComponent<MeshRenderer>();
        Set(point, "Vrchnak", lid);
        Set(point, "Krabica", box);

        GameObject gateLock = Child("Lock", point);
        GameObject gate = Child("Gate", gateLock.transform);
        gate.AddComponent<Collider>();
        gate.AddComponent<tk2dUIItem>();
        for (int i = 0; i < 3; i++)
        {
            Add<tk2dSprite>("Photo" + i, gate.transform);
        }
        Add<tk2dSprite>("Lock", Child("Close", gateLock.transform).transform);
        Child("Open", gateLock.transform);
        Set(point, "Lock", gateLock);
    }

    // The prefabs the map's lists copy: a country row (its button on the row itself), a
    // leaderboard row and an invite entry (a toggle with its request, Content/Ramcek/Avatar and
    // Content/Name).
    private const string COUNTRY_ROW = """
        { "name": "CountryItem",
          "components": [ { "type": "LeaderboardCountrySetter", "SpriteBackground": "#SpriteBackground", "UIButton": "#" },
                          { "type": "tk2dUIItem" } ],
          "children": [ { "name": "SpriteBackground",
                          "components": [ { "type": "tk2dSlicedSprite" }, { "type": "MeshRenderer", "size": [340, 154, 0] } ] } ] }
        """;
    private const string LEADERBOARD_ROW = """
        { "name": "LeaderboardFriend", "components": [ { "type": "LeaderboardFriendScript" } ] }
        """;
    private const string INVITE_ENTRY = """
        { "name": "FriendInstantiate",
          "components": [ { "type": "tk2dUIToggleControl" }, { "type": "RequestData" } ],
          "children": [ { "name": "Content", "children": [
                            { "name": "Ramcek", "children": [ { "name": "Avatar", "components": [ { "type": "tk2dSprite" } ] } ] },
                            { "name": "Name", "components": [ { "type": "LocalizedTextMesh" } ] } ] } ] }
        """;

    /// <summary>
    /// The country panel: wooden bars top and bottom, the global row (in a row holder the panel
    /// moves) and the country row it copies.
    /// </summary>
    private static LeaderboardCountryPanel CountryPanel(LeaderboardDialog leaderboardDialog)
    {
        LeaderboardCountryPanel panel = Add<LeaderboardCountryPanel>("leaderboardPanel");
        panel.transform.localPosition = new Vector3(-450, 0, -20);
        Set(panel, "leaderboardDialog", leaderboardDialog);
        Set(leaderboardDialog, "PanelLeaderboard", panel);
        Set(leaderboardDialog, "LeaderboardFriend", Prefab<LeaderboardFriendScript>(LEADERBOARD_ROW));

        GameObject woodTop = Child("WoodTop", panel);
        woodTop.AddComponent<MeshRenderer>().size = new Vector3(360, 60, 0);
        GameObject woodBottom = Child("WoodBottom", panel);
        woodBottom.AddComponent<MeshRenderer>().size = new Vector3(360, 60, 0);
        Set(panel, "WoodTop", woodTop);
        Set(panel, "WoodBottom", woodBottom);

        LeaderboardCountrySetter countryRow = Prefab<LeaderboardCountrySetter>(COUNTRY_ROW);
        LeaderboardCountrySetter globalRow = (LeaderboardCountrySetter)UnityEngine.Object.Instantiate(countryRow);
        globalRow.name = "GlobalItem";
        globalRow.transform.parent = Child("GlobalRow", panel).transform;
        Set(panel, "CountryItem", countryRow);
        Set(panel, "GlobalItem", globalRow);
        return panel;
    }
}

using UnityEngine;
using System.Collections;

/// <summary>
/// The map scene's start. Each waypoint shows its level's state from the player's progress, a tap
/// on a playable waypoint opens the play dialog, and playing loads that level through the loading
/// scene. A closed gate on the current level opens for gold. The buttons open the leaderboards, the
/// invites and the menu bar; Escape closes the top dialog, then the bar, then goes back to the menu.
/// </summary>
public class MapController : MonoBehaviour
{
	#region Inspector
	[SerializeField] private WayPointsController wayPoints;
	[SerializeField] private PlayDialog playDialog;
	[SerializeField] private LeaderboardCountryPanel leaderboardPanel;
	[SerializeField] private InviteDialog inviteDialog;
	[SerializeField] private ScriptMenuBar menuBar;
	[SerializeField] private tk2dUIItem leaderboardButton;
	[SerializeField] private tk2dUIItem inviteButton;
	[SerializeField] private tk2dUIItem menuButton;
	[SerializeField] private AudioClip music;
	#endregion Inspector

	// A gate paid for stays open until its level is done: PlayerPrefs GATE_KEY + level = 1.
	private const string GATE_KEY = "gate_open_";

	private int selectedLevel;

	IEnumerator Start()
	{
		for (int level = 1; level <= wayPoints.GetTotalLevel(); level++)
		{
			WayPointAttribs point = wayPoints.GetWayPoint(level);
			if (level < PlayerData.currentLevel)
			{
				point.SetState(WayPointAttribs.PointState.Complete);
			}
			else if (level == PlayerData.currentLevel)
			{
				point.SetState(WayPointAttribs.PointState.Active);
			}
			else
			{
				point.SetState(WayPointAttribs.PointState.Inactive);
			}
			point.GetComponent<tk2dUIItem>().OnClickUIItem += OnWayPointClick;

			if (point.IsLocked())
			{
				point.transform.FindChild("Lock").FindChild("Gate").GetComponent<tk2dUIItem>().OnClickUIItem += OnGateClick;
				// A gate paid for on an earlier visit opens again.
				if (!point.IsOpen() && PlayerPrefs.GetInt(GATE_KEY + level, 0) == 1)
				{
					StartCoroutine(point.UnlockGate());
				}
			}
		}

		playDialog.OnStatusChanged += OnPlayDialogStatusChanged;
		leaderboardButton.OnClickUIItem += OnLeaderboardClick;
		inviteButton.OnClickUIItem += OnInviteClick;
		menuButton.OnClickUIItem += OnMenuClick;
		ScriptAudio.PlayMusic(music);

		// The country panel hides after its own Start has run, as the game scene does with its
		// dialogs.
		yield return null;
		leaderboardPanel.gameObject.SetActive(false);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Dialog dialog = Dialog.GetActiveDialog();
			if (dialog != null)
			{
				dialog.OnClosePressed();
			}
			else if (menuBar.state == ScriptMenuBar.State.On)
			{
				menuBar.Close();
			}
			else if (menuBar.state == ScriptMenuBar.State.Off)
			{
				LoadingScript.LevelName = "sceneMenu";
				LoadingScript.prevScene = LoadingScript.sceneType.Menu;
				Application.LoadLevel("sceneLoading");
			}
		}
	}

	private void OnWayPointClick(tk2dUIItem item)
	{
		WayPointAttribs point = item.GetComponent<WayPointAttribs>();
		// Later levels and a closed gate cannot be played.
		if (point.State == WayPointAttribs.PointState.Inactive || (point.IsLocked() && !point.IsOpen()) || Dialog.GetActiveDialog() != null)
		{
			return;
		}
		selectedLevel = point.Level;
		playDialog.Init(selectedLevel);
		playDialog.ShowDialog();
	}

	private void OnPlayDialogStatusChanged(Dialog sender)
	{
		if (sender.CurrentState == Dialog.State.Off && sender.ResultState == Dialog.Result.PlayOn)
		{
			PlayerPrefs.SetInt("level", selectedLevel);
			LoadingScript.LevelName = "sceneGame";
			LoadingScript.prevScene = LoadingScript.sceneType.Menu;
			Application.LoadLevel("sceneLoading");
		}
	}

	/// <summary>
	/// The gate on the current level opens for its price in gold, when the player has it.
	/// </summary>
	private void OnGateClick(tk2dUIItem item)
	{
		WayPointAttribs point = item.transform.parent.parent.GetComponent<WayPointAttribs>();
		int price = point.getUnlockPrice();
		// A gate already paid for (maybe still opening) is not paid again.
		if (point.Level != PlayerData.currentLevel || point.IsOpen() || PlayerPrefs.GetInt(GATE_KEY + point.Level, 0) == 1 || PlayerData.GetGold() < price)
		{
			return;
		}
		PlayerData.RemoveMoney(price, item.transform.position);
		Analytics.LogGateUnlockInterest("gold", "no", price);
		PlayerPrefs.SetInt(GATE_KEY + point.Level, 1);
		StartCoroutine(point.UnlockGate());
	}

	private void OnLeaderboardClick(tk2dUIItem item)
	{
		if (Dialog.GetActiveDialog() == null)
		{
			leaderboardPanel.Initialize(wayPoints);
		}
	}

	private void OnInviteClick(tk2dUIItem item)
	{
		if (Dialog.GetActiveDialog() == null)
		{
			// Shown first, so the list's new entries start up as they are made.
			inviteDialog.ShowDialog();
			inviteDialog.Init();
		}
	}

	private void OnMenuClick(tk2dUIItem item)
	{
		menuBar.Show();
	}
}

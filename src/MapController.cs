using UnityEngine;
using System.Collections;

/// <summary>
/// The map scene's start. Each waypoint shows its level's state from the player's progress, a tap
/// on a playable waypoint opens the play dialog, and playing loads that level through the loading
/// scene. A closed gate on the current level opens for gold. The buttons open the leaderboards, the
/// invites and the menu bar; Escape closes the top dialog, then the bar, then goes back to the menu.
/// After a win and Next the player moves forward from the level just won: its lid opens, its cup
/// grows, the marker walks to the new current level and a country's last level raises its flag.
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
	// The player's marker on the map.
	[SerializeField] private Transform playerMarker;
	#endregion Inspector

	#region Constants
	// The move after a win: the lid opens, the cup grows, then the marker walks (seconds each).
	private const float LID_DURATION = 0.5f;
	private const float CUP_DURATION = 0.5f;
	private const float WALK_DURATION = 1f;
	private const float LID_OPEN_ANGLE = -120f;
	#endregion Constants

	// A gate paid for stays open until its level is done: PlayerPrefs GATE_KEY + level = 1.
	private const string GATE_KEY = "gate_open_";

	private int selectedLevel;
	// True while the player moves forward; taps wait until it has ended.
	private bool moving;

	IEnumerator Start()
	{
		// GameController sets "next" to 1 after a win and Next: the player moves on from that level.
		int wonLevel = PlayerPrefs.GetInt("next", 0) == 1 ? PlayerPrefs.GetInt("level", 0) : 0;
		moving = wonLevel > 0;
		for (int level = 1; level <= wayPoints.GetTotalLevel(); level++)
		{
			WayPointAttribs point = wayPoints.GetWayPoint(level);
			ShowState(point, level != wonLevel);
			point.GetComponent<tk2dUIItem>().OnClickUIItem += OnWayPointClick;

			if (point.IsLocked())
			{
				point.transform.FindChild("Lock").FindChild("Gate").GetComponent<tk2dUIItem>().OnClickUIItem += OnGateClick;
				// A gate paid for on an earlier visit opens again.
				if (!point.IsOpen() && PlayerPrefs.GetInt(GATE_KEY + level, 0) == 1)
				{
					StartCoroutine(OpenGate(point));
				}
			}
		}
		playerMarker.position = MarkerPosition(moving ? wonLevel : PlayerData.currentLevel);
		if (moving)
		{
			StartCoroutine(MoveForward(wayPoints.GetWayPoint(wonLevel)));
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

	/// <summary>
	/// The waypoint's state from the player's progress; a finished last level of a country shows
	/// its flag, unless it is to raise it now.
	/// </summary>
	private void ShowState(WayPointAttribs point, bool withFlag)
	{
		if (point.Level < PlayerData.currentLevel)
		{
			point.SetState(WayPointAttribs.PointState.Complete);
			if (withFlag && point.IsLast())
			{
				point.EnableFlag();
			}
		}
		else if (point.Level == PlayerData.currentLevel)
		{
			point.SetState(WayPointAttribs.PointState.Active);
		}
		else
		{
			point.SetState(WayPointAttribs.PointState.Inactive);
		}
	}

	/// <summary>
	/// The marker stands before the level's gate while it is closed, else on the level.
	/// </summary>
	private Vector3 MarkerPosition(int level)
	{
		WayPointAttribs point = wayPoints.GetWayPoint(level);
		return (point.IsLocked() && !point.IsOpen() ? point.GatePlayerPosition : point.PlayerPosition).transform.position;
	}

	/// <summary>
	/// The level just won shows its finished look with the lid shut, the lid opens, the cup grows
	/// when the player is top there, the marker walks to the new current level, and a country's
	/// last level raises its flag. Then every waypoint shows its state.
	/// </summary>
	private IEnumerator MoveForward(WayPointAttribs won)
	{
		won.SetStateFakeComplete();
		won.InitAnim(0);
		won.InitCupAnim();
		for (float t = 0; t < 1; t += Time.deltaTime / LID_DURATION)
		{
			won.GetVrchnak().transform.localRotation = Quaternion.Euler(LID_OPEN_ANGLE * t, 0, 0);
			yield return null;
		}
		won.InitAnim(LID_OPEN_ANGLE);

		if (PlayerData.IsTopPlayer(won.Level))
		{
			won.GetCupParticles().Play();
			for (float t = 0; t < 1; t += Time.deltaTime / CUP_DURATION)
			{
				won.GetCup().transform.localScale = myTween.easeOutBack(Vector3.zero, Vector3.one, t);
				yield return null;
			}
		}
		won.GetCup().transform.localScale = Vector3.one;

		Vector3 from = playerMarker.position;
		Vector3 to = MarkerPosition(PlayerData.currentLevel);
		for (float t = 0; t < 1; t += Time.deltaTime / WALK_DURATION)
		{
			playerMarker.position = Vector3.Lerp(from, to, t);
			yield return null;
		}
		playerMarker.position = to;

		if (won.IsLast())
		{
			yield return StartCoroutine(won.AnimShowFlag());
		}

		PlayerPrefs.SetInt("next", 0);
		for (int level = 1; level <= wayPoints.GetTotalLevel(); level++)
		{
			ShowState(wayPoints.GetWayPoint(level), true);
		}
		moving = false;
	}

	/// <summary>
	/// A gate paid for opens, then the marker steps from before the gate onto its level.
	/// </summary>
	private IEnumerator OpenGate(WayPointAttribs point)
	{
		yield return StartCoroutine(point.UnlockGate());
		if (!moving)
		{
			playerMarker.position = MarkerPosition(PlayerData.currentLevel);
		}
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
		if (moving || point.State == WayPointAttribs.PointState.Inactive || (point.IsLocked() && !point.IsOpen()) || Dialog.GetActiveDialog() != null)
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
		if (moving || point.Level != PlayerData.currentLevel || point.IsOpen() || PlayerPrefs.GetInt(GATE_KEY + point.Level, 0) == 1 || PlayerData.GetGold() < price)
		{
			return;
		}
		PlayerData.RemoveMoney(price, item.transform.position);
		Analytics.LogGateUnlockInterest("gold", "no", price);
		PlayerPrefs.SetInt(GATE_KEY + point.Level, 1);
		StartCoroutine(OpenGate(point));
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

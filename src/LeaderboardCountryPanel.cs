/*
 * Builds the column of country buttons beside the leaderboard and fits it between top and bottom
 * wood strips sized to the camera. It also drives LeaderboardDialog. The first Initialize call
 * creates the buttons, and later calls only re-initialise them. Every call then selects the global
 * entry and opens the dialog with its player list. Clicking an unlocked button that isn't already
 * selected moves the selection and restarts the dialog with that country's list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using SmartLocalization;
using SmartLocalization.Editor;

public class LeaderboardCountryPanel : Area 
{

    #region Inspector
	[SerializeField]
	private GameObject WoodBottom;
	
	[SerializeField]
	private GameObject WoodTop;
	
    [SerializeField]
    private LeaderboardCountrySetter CountryItem;
	
	[SerializeField]
	private Transform Container;
	
	[SerializeField]
	private tk2dUIScrollableArea ScrollArea;

    [SerializeField]
    private LeaderboardDialog leaderboardDialog;

    [SerializeField]
    private LeaderboardCountrySetter GlobalItem;
    #endregion Inspector

    private List<LeaderboardCountrySetter> CountryItems;
    private int SelectedItem;
    private float CameraHeight;

	void Start()
	{
		leaderboardDialog.gameObject.SetActive(false);
	}

	public void Initialize(WayPointsController wayPointController)
	{
		// The wood strips are pinned half the camera height above and below zero, which puts them
		// on the top and bottom screen edges.
		CameraHeight = Camera.main.GetComponent<tk2dCamera>().ScreenExtents.height;
		
		WoodBottom.transform.position = new Vector3(WoodBottom.transform.position.x, -CameraHeight/2, WoodBottom.transform.position.z);
		WoodTop.transform.position = new Vector3(WoodTop.transform.position.x, CameraHeight/2, WoodTop.transform.position.z);


        //Leaderboard items
        if (CountryItems == null)
        {
            CountryItems = new List<LeaderboardCountrySetter>();

            // The scene's global item is added first, so CountryItems[i] lines up with
            // Countries[i] in the loop below, which starts at 1.
            SetGlobalItem(wayPointController);

            for (int i = 1; i < LeaderboardCountryController.Countries.Count; i++)
            {
                CountryItems.Add(Instantiate(CountryItem) as LeaderboardCountrySetter);
                CountryItems[i].Init(LeaderboardCountryController.Countries[i], i, wayPointController);
                CountryItems[i].gameObject.transform.parent = Container;
                // Each country sits below the top wood, then below the global item's height, then
                // i item heights further down.
                CountryItems[i].gameObject.transform.position = new Vector3(Container.transform.position.x, (CameraHeight / 2) - WoodTop.renderer.bounds.size.y - CountryItems[0].GetHeight() - (i * CountryItems[i].GetHeight()), -150);

                CountryItems[i].Button.OnClickUIItem += OnItemClick;
            }


            // With five countries the content length is 4 * 154 = 616. The visible length is the
            // screen height left after both wood strips and the global item.
            ScrollArea.ContentLength = (LeaderboardCountryController.Countries.Count-1) * 154f;
            ScrollArea.VisibleAreaLength = CameraHeight - WoodTop.renderer.bounds.size.y - WoodBottom.renderer.bounds.size.y - CountryItems[0].GetHeight();
            ScrollArea.SetScrollPercentWithoutEvent(0);
        }
        else 
        {
            // Later calls reuse the existing items, refreshing their lists and lock state. This
            // includes the global item at index 0.
            for (int i = 0; i < LeaderboardCountryController.Countries.Count; i++)
            {
                CountryItems[i].Init(LeaderboardCountryController.Countries[i], i, wayPointController);
            }
        }

        ScrollArea.SetScrollPercentWithoutEvent(0);

		// Selection returns to the global item on every Initialize.
		SelectedItem = 0;
		CountryItems[SelectedItem].SetSelected();

        leaderboardDialog.Initialize(CountryItems[0].PlayersList);
        leaderboardDialog.ShowDialog();
	}
    private void SetGlobalItem(WayPointsController wayPointController)
    {
        GlobalItem.Init(LeaderboardCountryController.Countries[0], 0, wayPointController);
        GlobalItem.Button.OnClickUIItem += OnItemClick;
        CountryItems.Add(GlobalItem);

        GlobalItem.transform.parent.position = new Vector3(GlobalItem.transform.parent.position.x, (CameraHeight / 2) - WoodTop.renderer.bounds.size.y, GlobalItem.transform.parent.position.z);
    }
    public void OnItemClick(tk2dUIItem clickedUIItem)
    {
        LeaderboardCountrySetter item = clickedUIItem.GetComponent<LeaderboardCountrySetter>();

        // Locked items and the item already selected are ignored, so the dialog only reloads when
        // the selection really changes.
        if (!item.IsLocked() && item.Index != SelectedItem)
        {
            SelectItem(item.Index);
            StartCoroutine(leaderboardDialog.ReinitDialog(SelectedItem, item.PlayersList));
        }
    }
    private void SelectItem(int indexOfNewItem)
    {
        // The old item is deselected before the new one is selected, so only one item shows as
        // selected.
        CountryItems[SelectedItem].SetDeselected();
        SelectedItem = indexOfNewItem;
        CountryItems[SelectedItem].SetSelected();
    }

}

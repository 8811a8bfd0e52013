/*
 * Central switch for the UI panels, reached through the static instance. Its methods show and hide
 * the city, build, building and research panels. Hiding all panels or the city panel also clears
 * the selected slot to -1. PanelShowCurrentSlot opens the build menu for a slot holding template
 * id 0 and the building panel for any other.
 */
using UnityEngine;

public class UIActions : MonoBehaviour {

    public static UIActions instance;
    public GameObject panel_city;
	public PanelBuild panel_build;
	public PanelBuilding panel_building;
	public GameObject panel_research;

	void Start () 
	{
        instance = this;
        PanelsHideAll();
	}


    public void PanelsHideAll()
    {
        panel_city.SetActive(false);
		panel_build.gameObject.SetActive(false);
		panel_building.gameObject.SetActive(false);
		panel_research.gameObject.SetActive(false);
		City.selected_slot = -1;
    }

    public void PanelCityHide()
    {
        panel_city.SetActive(false);
		panel_build.gameObject.SetActive(false);
		panel_building.gameObject.SetActive(false);
		City.selected_slot = -1;
    }

    public void PanelCityShow()
    {
        // This also resets selected_slot to -1, so callers must read the slot before calling.
        PanelsHideAll();

        panel_city.SetActive(true);
		panel_build.gameObject.SetActive(false);
    }

    public void PanelBuildHide()
    {
		panel_build.gameObject.SetActive(false);
    }

	public void PanelResearchShow()
	{
		// Acts as a toggle; opening the research panel closes the others and rebuilds the list
		// first.
		if (panel_research.gameObject.activeSelf)
			PanelResearchHide ();
		else 
		{
			PanelsHideAll ();
			Researchs.instance.Refresh();
			panel_research.gameObject.SetActive(true);
		}
	}

	public void PanelResearchHide()
	{
		panel_research.gameObject.SetActive(false);
	}

	public void PanelShowCurrentSlot()
	{
		// Without a selected city and slot there is nothing to show.
		if (City.selected == null || City.selected_slot < 0)
			return;

		panel_build.gameObject.SetActive(false);
		panel_building.gameObject.SetActive(false);

		if (City.selected.slots[City.selected_slot].id == 0)
		{
			panel_build.Refresh ();
		}
		else 
		{
			panel_building.Refresh(City.selected.slots[City.selected_slot]);
			panel_building.gameObject.SetActive(true);
		}
	}

}

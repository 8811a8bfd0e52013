/*
 * Each frame shows the selected city's name, its population and its last-tick yields, floored to
 * whole numbers. When no city is selected the last text stays.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelCity : MonoBehaviour 
{
	public UnityEngine.UI.Text txt_city_name;

	public PanelResources p_resources;

	public ButtonSlot[] btn_slots;

	public void Update()
	{
		if (City.selected != null)
		{
			txt_city_name.text = City.selected.city_name;

			p_resources.RefreshStr(Mathf.FloorToInt(City.selected.population).ToString(),
				"+" + Mathf.FloorToInt(City.selected.add_production).ToString(),
				"+" + Mathf.FloorToInt(City.selected.add_enginery).ToString(),
				"+" + Mathf.FloorToInt(City.selected.add_science).ToString());
		}
	}

}

/*
 * Shows one building, set through Refresh, and redraws it each frame. It displays the icon by id,
 * the name and the description, a progress slider visible only while the building is under
 * construction, and the floored yields with a plus sign.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelBuilding : MonoBehaviour 
{
	/// <summary>
	/// Protected so ButtonBuildItem can read the template it sells.
	/// </summary>
	protected Buildings.Building target;

	public Image gfx_image;
	public Text txt_name;
	public Text txt_description;
	public PanelResources p_resources;
	public Slider sl_progress;

	public void Refresh(Buildings.Building _building)
	{
		target = _building;
		// Calling Update at once makes the panel correct before the next frame.
		Update();
	}

	protected virtual void Update()
	{
		if (target == null)
			return;

		gfx_image.sprite = Buildings.instance.icons[target.id];
		txt_name.text = target.name;
		txt_description.text = target.description;

		if (sl_progress != null)
		{
			sl_progress.value = target.build_progress;
			sl_progress.gameObject.SetActive(target.build_progress < 1f);
		}

		p_resources.RefreshAdd(Mathf.FloorToInt(target.add_population), Mathf.FloorToInt(target.add_production), 
			Mathf.FloorToInt(target.add_enginery), Mathf.FloorToInt(target.add_science), "+");
	}
}

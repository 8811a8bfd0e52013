/*
 * Rebuilds the build menu. It removes the existing entries, then creates one ButtonBuildItem for
 * each template that needs no research (a negative value) or whose research is finished. Entries
 * are stacked 75 units apart and the content is sized to fit.
 */
using UnityEngine;

public class PanelBuild : MonoBehaviour 
{
	public ButtonBuildItem button_building_instance;
	public RectTransform list_content;

	public void Refresh()
	{
		gameObject.SetActive(true);

		// The old entries are collected before new ones are added, so only the old ones are
		// destroyed.
		ButtonBuildItem[] btns = list_content.GetComponentsInChildren<ButtonBuildItem>();
		if (btns != null)
		{
			foreach (ButtonBuildItem btn in btns)
				Destroy(btn.gameObject);
		}
		
		RectTransform rtCanvas = list_content.GetComponent<RectTransform>();
		
		int count = 0;

		// крутимся по постройкам, выбираем доступные в зависимости от исследований, добавляем соответствующие элементы
		foreach (Buildings.Building b in Buildings.instance.default_buildings)
			if (b.research < 0 || Researchs.instance.researchs[b.research].state == Researchs.State.Finished)
		{
				ButtonBuildItem btn = Instantiate(button_building_instance);
				RectTransform rt = btn.GetComponent<RectTransform>();
				rt.SetParent(rtCanvas, false);
				rt.anchoredPosition = new Vector2(0, -count * 75);

				btn.Refresh(b);
				count ++;
		}

		// For example, five entries make the content 375 units tall.
		rtCanvas.sizeDelta = new Vector2(rtCanvas.localScale.x, count * 75);
	}
}

/*
 * Lays out a row of up to four resource icons with numbers, in the order population, production,
 * enginery, science. Child Images and Texts are looked up on first use and paired by index. An
 * empty value hides its icon and takes no space, and each shown value widens the panel by 50.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelResources : MonoBehaviour 
{
	UnityEngine.UI.Image[] images;
	UnityEngine.UI.Text[] texts;
	bool inited;

	RectTransform cachedTransform;

	void Init()
	{
		inited = true;
		images = GetComponentsInChildren<Image>();
		texts = GetComponentsInChildren<Text>();
		cachedTransform = GetComponent<RectTransform>();
	}

	void Refresh(string[] values)
	{
		// Looked up lazily, so a call made before this object's Start still finds its children.
		if (!inited)
			Init();

		float posx = 10f;

		for (int i = 0; i < values.Length; i++)
			if (i < images.Length)
			{
				texts[i].text = values[i];

				// For example, values "", "5", "", "2" place the second and fourth icons at x 10
				// and 60 and make the width 110.
				if (values[i] != "")
				{
					images[i].enabled = true;
					images[i].rectTransform.anchoredPosition = new Vector2(posx, 0);
					posx += 50f;
				}
				else
				{
					images[i].enabled = false;
				}
			}

		cachedTransform.sizeDelta = new Vector2(posx, cachedTransform.sizeDelta.y);
	}

	public void RefreshAdd(float population, float production, float enginery, float science, string prefix = "")
	{
		string[] values = { Mathf.FloorToInt(population).ToString(),
			Mathf.FloorToInt(production).ToString(),
			Mathf.FloorToInt(enginery).ToString(),
			Mathf.FloorToInt(science).ToString() };

		// Values that floor to zero become empty and are hidden, so 0.7 vanishes; -0.5 floors to
		// -1 and is still shown.
		for (int i = 0; i < values.Length; i ++)
			if (values[i] == "0")
				values[i] = "";
			else
				values[i] = prefix + values[i];

		Refresh (values);
	}

	public void RefreshStr(string population, string production, string enginery, string science)
	{
		string[] values = { population, production, enginery, science };
		Refresh (values);
	}

}

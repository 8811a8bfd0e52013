/*
 * Speed buttons share the static current_value, which Game multiplies into its tick timer, so zero
 * stops time. Each button adds itself to a static list on Start. A click, or Story pausing the
 * game, then refreshes them all, leaving disabled only the button that matches the current speed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ButtonGameSpeed : MonoBehaviour {

    private static List<ButtonGameSpeed> cachedButtons;
    private Button cachedButton;

	public int value;
	
	static public int current_value = 0;

	private void Start()
	{
        if (cachedButtons == null) cachedButtons = new List<ButtonGameSpeed>();
        cachedButtons.Add(this);

		cachedButton = GetComponent<Button>();
        
		Refresh();
	}

	private void OnDestroy()
	{
		cachedButtons.Remove(this);
	}

	public void OnClick()
	{
		current_value = value;
        RefreshAll();
    }

	private void Refresh()
	{
		cachedButton.interactable = value != current_value;
	}

    public static void RefreshAll ()
    {
        foreach (ButtonGameSpeed btn in cachedButtons) btn.Refresh();
    }
}

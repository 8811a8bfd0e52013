/*
 * Shows one global resource total, chosen by mode, floored to a whole number and refreshed every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextStats : MonoBehaviour 
{
	public enum Mode
	{
		science,
		enginery,
		production
	}

	public Mode mode;

	private Text cachedText;

	void Start () 
	{
		// GetComponentInChildren also searches this object itself, so the Text may be on the same
		// object.
		cachedText = GetComponentInChildren<Text>();
	}
	
	void Update () 
	{
		switch (mode) {
			case Mode.science:
				cachedText.text = Mathf.FloorToInt (Game.science).ToString ();
				break;
			case Mode.enginery:
				cachedText.text = Mathf.FloorToInt (Game.enginery).ToString ();
				break;
			case Mode.production:
				cachedText.text = Mathf.FloorToInt (Game.production).ToString ();
				break;
		}
	}
}

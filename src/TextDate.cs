/*
 * Shows the in-game date, which moves one day forward per game tick and is written as
 * day.month.year.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class TextDate : MonoBehaviour 
{
	private Text cachedText;
	private DateTime date;

	void Start () 
	{
		Game.AddListener(gameObject);

		cachedText = GetComponent<Text>();
		date = DateTime.Parse("08/01/1946", System.Globalization.CultureInfo.InvariantCulture);

		// Ticking once here shows the first day at once, one day after the parsed start.
		Tick();
	}
	
	private void Tick()
	{
		date = date.AddDays(1);

		cachedText.text = date.ToString("dd.MM.yyyy");
	}
}

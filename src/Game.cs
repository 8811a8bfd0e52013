/*
 * Holds the global resource stock in static fields and drives game time. Update adds scaled frame
 * time to a timer and runs Tick each time the timer reaches one. Tick counts down the days left
 * and sends a Tick message to every registered listener object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Game : MonoBehaviour 
{
	public static float science;
	public static float enginery;
	public static float production;
	public static float loyalty;

	private float timer_ticks;

    static private List<GameObject> listeners;

	// for story line
	private int days_left;

	void Start () 
	{
		science = 0f;
		enginery = 0f;
		production = Random.Range(30f, 49f);
		loyalty = 1f;
		timer_ticks = 0f;

		// for story line
		days_left = Random.Range(600, 800);
	}
	

	void Update () 
	{
		// Event 5 is the failure raised when the days run out, and from then on time no longer
		// advances.
		if (Story.current_event == 5)
			return;

		// At speed 1 a tick comes about every 1/0.7 ≈ 1.43 seconds.
		timer_ticks += Time.deltaTime * ButtonGameSpeed.current_value * 0.7f;
		if (timer_ticks >= 1f) 
		{
			// Subtracting keeps the leftover time; at most one tick runs per frame.
			timer_ticks -= 1;
			Tick();
		}
	}

	// The listeners go with the scene; the next scene's objects add themselves again.
	private void OnDestroy()
	{
		listeners = null;
	}

    public static void AddListener(GameObject _listener)
    {
        if (listeners == null) listeners = new List<GameObject>();
        listeners.Add(_listener);
    }

	private void Tick()
	{
		days_left --;
		// This repeats every tick once the days are spent, but Story ignores an event it has
		// already reached.
		if (days_left < 0)
			Story.onEvent(5);
		
		if (listeners != null) 
		{
            // The list is iterated as an array copy, so a listener added during a tick, such as a
            // city created by a story event, does not break the loop.
            foreach (GameObject listener in listeners.ToArray())
            {
				listener.SendMessage("Tick");
			}
		}
	}
}

/*
 * A map city whose Init fills sixteen slots with randomly chosen buildings, all marked finished,
 * and registers the city for game ticks. Each Tick rebuilds population from the slots and lets
 * every building add to the global stock. The change in each global total during that call is kept
 * as the city's per-tick yield, which PanelCity shows. The static selected and selected_slot
 * fields hold the UI's current city and slot, with -1 meaning no slot.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class City : MonoBehaviour 
{
    public static City selected;
    [HideInInspector]
    private RectTransform cachedTransform;
    public bool inited;
    public string city_name;

    public float population;
    public float add_science;
    public float add_enginery;
    public float add_production;
    
    const int MAX_SLOTS = 16;
    public static int selected_slot = -1;
    public List<Buildings.Building> slots;

    public void Init()
    {
        inited = true;
        Game.AddListener(gameObject);

        slots = new List<Buildings.Building>();
        cachedTransform = GetComponent<RectTransform>();

        Text label = GetComponentInChildren<Text>();
        // Appends a random number from 5 to 29 to the label, and the result becomes city_name.
        label.text = label.text + "-" + Random.Range(5, 30).ToString();
        city_name = GetComponentInChildren<Text>().text;

        population = 0f;
        int rnd_index;
        float probability, probability_max;

        for (int i = 0; i < MAX_SLOTS; i++)
        {
            rnd_index = 0;
            probability_max = 0f;
            // Each template draws a random value up to its probability, and the highest draw wins.
            // A larger probability makes a template likelier, though not in proportion. If no draw
            // is above zero, template 0 is used.
            foreach (Buildings.Building b in Buildings.instance.default_buildings)
            {
                probability = Random.Range(0f, b.probability);
                if (probability > probability_max)
                {
                    probability_max = probability;
                    rnd_index = b.id;
                }
            }

            // rnd_index holds a template id and is used as a list index, which works because ids
            // match positions.
            Buildings.Building building = Buildings.Duplicate(Buildings.instance.default_buildings[rnd_index]);
            building.build_progress = 1f;
            population += building.add_population;
            slots.Add(building);
        }
    }

	private void Tick()
	{
		population = 0f;

		add_science = Game.science;
		add_enginery = Game.enginery;
		add_production = Game.production;

		foreach (Buildings.Building b in slots)
				b.OnTick(this);

		// The city's marker grows with population: 0 gives 16 and 500 gives 24.
		float size = 16f + 8f * population / 500f;
		cachedTransform.sizeDelta = new Vector3(size, size);

		// Only changes made by this city's buildings during this call are counted, because other
		// listeners tick separately.
		add_science = Game.science - add_science;
		add_enginery = Game.enginery - add_enginery;
		add_production = Game.production - add_production;
	}

	public void OnClick()
	{
        Debug.Log("City.OnClick " + gameObject.name);

        selected = this;

        UIActions.instance.PanelCityShow();
	}

}
